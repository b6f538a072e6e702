/*
 * Game-specific layer over the global Lua variable store. It holds the chosen character, three
 * faction scores, a calendar day, met-arc flags and per-mission played flags. Typed properties
 * read and write named keys through the base store, and most return -1, false or empty when a key
 * is missing. BootstrapIfNeeded seeds the listed variables once. The Selected methods add faction
 * points weighted by whether the character matches the faction. GarbenexOptionPayload carries a
 * faction alongside a menu option.
 */
using MoonSharp.Interpreter;
using ZalnoFen;
using ZalnoFen.UI;
using UnityEngine;
using System.Linq;

namespace Garbenex
{
  public class GarbenexLuaStore : GlobalLuaStore
  {
    public static readonly GarbenexVariableName[] IntVariables =
      new GarbenexVariableName[]
      {
        GarbenexVariableName.MemFound,
        GarbenexVariableName.CelMech,
        GarbenexVariableName.CradGrace,
        GarbenexVariableName.CalendarDay
      };

    /// <summary>
    /// The Lua keys are the enum member names, such as MemFound, and the score properties below use
    /// the same literal strings.
    /// </summary>
    public static readonly string[] IntVariableNames = IntVariables
      .Select(v => System.Enum.GetName(typeof(GarbenexVariableName), v))
      .ToArray();

    public static readonly GarbenexVariableName[] BoolVariables =
      new GarbenexVariableName[]
      {
        GarbenexVariableName.MetLunaTerraArc2,
        GarbenexVariableName.MetLunaTerraArc3,
        GarbenexVariableName.MetLunaTerraArc4,

        GarbenexVariableName.MetSaturnArc2,
        GarbenexVariableName.MetSaturnArc3,
        GarbenexVariableName.MetSaturnArc4,

        GarbenexVariableName.MetPlutoArc2,
        GarbenexVariableName.MetPlutoArc3,
        GarbenexVariableName.MetPlutoArc4
      };

    public static readonly string[] BoolVariableNames = BoolVariables
      .Select(v => System.Enum.GetName(typeof(GarbenexVariableName), v))
      .ToArray();

    // This means that everyone gets 8 points total FOR each faction
    public const float MAX_FACTION_POINTS = 8f;

    public static GarbenexLuaStore Instance
    {
      get
      {
        return GlobalLuaStore.Instance as GarbenexLuaStore;
      }
    }

    // Allocated points!
    public void SelectedCG()
    {
      Debug.Log("SelectedCG!");
      // Pluto earns 1 point for this choice, and any other character, including none, earns 2.
      // SelectedCM and SelectedMF do the same for Saturn and Luna-Terra. If the key was never
      // seeded, the getter yields -1, so the first choice leaves 0 or 1.
      if (CharacterIsPluto) {
        // weighted 1:1
        CradGrace += 1;
      } else {
        // weighted 2:1
        CradGrace += 2;
      }
    }
    public void SelectedCM()
    {
      Debug.Log("SelectedCM!");
      if (CharacterIsSaturn) {
        // weighted 1:1
        CelMech += 1;
      } else {
        CelMech += 2;
      }
    }
    public void SelectedMF()
    {
      Debug.Log("SelectedMF!");
      if (CharacterIsLunaTerra) {
        // weighted 1:1
        MemFound += 1;
      } else {
        MemFound += 2;
      }
    }

    public void SetPlayedMission(string missionName, bool val = true)
    {
      // The flag is stored under PLAYED_MISSION_<name>, so mission SALONE uses
      // PLAYED_MISSION_SALONE; a mission never marked reads false.
      SetBool(GetMissionKey(missionName), val);
    }

    public bool GetPlayedMission(string missionName)
    {
      return GetBool(GetMissionKey(missionName), false);
    }

    //
    // Helpers for accessing player variables
    //

    /// Tells you which character was chosen in the lua space.
    public GarbenexCharacter GetCharacter ()
    {
      // Three spellings map to Luna-Terra. Empty, missing, NONE and unknown values all give NONE,
      // and only unknown values log a warning.
      string value = GetString ("Character", null);
      if (string.IsNullOrEmpty (value)) {
        return GarbenexCharacter.NONE;
      }

      switch (value) {
        case "LT":
        case "L-T":
        case "Luna-Terra":
          return GarbenexCharacter.LunaTerra;
        case "Saturn":
          return GarbenexCharacter.Saturn;
        case "Pluto":
          return GarbenexCharacter.Pluto;
        case "NONE":
          return GarbenexCharacter.NONE;
      }

      // unknown character string?!
      Debug.LogWarning("Can't coerce character: " + value);
      return GarbenexCharacter.NONE;
    }

    /// Tells you the character name given an enum _exactly_.
    public string GetCharacterName ()
    {
      // Returns the canonical spelling, so a stored LT comes back as Luna-Terra.
      switch (GetCharacter ()) {
        case GarbenexCharacter.NONE:
          return string.Empty;
        case GarbenexCharacter.LunaTerra:
          return "Luna-Terra";
        case GarbenexCharacter.Pluto:
          return "Pluto";
        case GarbenexCharacter.Saturn:
          return "Saturn";
        default:
          return string.Empty;
      }
    }

    public void SetCharacter(GarbenexCharacter character)
    {
      // Luna-Terra is stored with its hyphen; the others use the enum name.
      if (character == GarbenexCharacter.LunaTerra) {
        SetString("Character", "Luna-Terra");
      } else {
        // Other characters are written by enum name, such as Saturn, which is the exact text
        // CharacterIsSaturn and CharacterIsPluto compare against. NONE is written as the text
        // NONE.
        SetString("Character", character.ToString());
      }
    }

    public GarbenexCharacter Character
    {
      get
      {
        return GetCharacter();
      }
      set
      {
        SetCharacter(value);
      }
    }

    public int GetFactionScoreRaw(GarbenexFaction faction)
    {
      switch(faction)
      {
        case GarbenexFaction.CelestialMechanics:
          return CelMech;
        case GarbenexFaction.CradlesGraces:
          return CradGrace;
        case GarbenexFaction.MemorialFoundation:
          return MemFound;
      }
      // -1 means a faction outside the three handled here. The score properties also return -1 for
      // a missing key.
      return -1;
    }

    public float GetFactionScoreRatio(GarbenexFaction faction)
    {
      switch(faction)
      {
        case GarbenexFaction.CelestialMechanics:
          return CelMechRatio;
        case GarbenexFaction.CradlesGraces:
          return CradGraceRatio;
        case GarbenexFaction.MemorialFoundation:
          return MemFoundRatio;
      }
      return -1f;
    }

    // Grab the is-character with the same name :)
    public bool CharacterIsLunaTerra
    {
      get
      {
        return GetCharacter() == GarbenexCharacter.LunaTerra;
      }
    }

    // Grab the is-character with the same name :)
    public bool CharacterIsSaturn
    {
      get
      {
        // Compares the stored string directly rather than going through GetCharacter, so only the
        // exact text Saturn matches.
        return GetString("Character", string.Empty) == "Saturn";
      }
    }

    // Grab the is-character with the same name :)
    public bool CharacterIsPluto
    {
      get
      {
        return GetString("Character", string.Empty) == "Pluto";
      }
    }

    public bool FactionTie
    {
      get
      {
        // True only when all three scores are equal, including when all three keys are missing
        // (-1).
        return CradGrace == CelMech && CradGrace == MemFound;
      }
    }

    public bool CradGraceWon
    {
      get
      {
        return CradGrace > CelMech && CradGrace > MemFound;
      }
    }

    public bool CelMechWon
    {
      get
      {
        return CelMech > CradGrace && CelMech > MemFound;
      }
    }

    public bool MemFoundWon
    {
      get
      {
        // Memorial Foundation wins whenever neither other faction is strictly ahead, so ties count
        // for it. For example, CradGrace 3, CelMech 3 and MemFound 1 gives true.
        return (!CradGraceWon && !CelMechWon);
      }
    }

    public int CradGrace
    {
      get
      {
        return GetInt("CradGrace", -1);
      }
      set
      {
        SetInt("CradGrace", value);
      }
    }

    public int CelMech
    {
      get
      {
        return GetInt("CelMech", -1);
      }
      set
      {
        SetInt("CelMech", value);
      }
    }

    public int MemFound
    {
      get
      {
        return GetInt("MemFound", -1);
      }
      set
      {
        SetInt("MemFound", value);
      }
    }

    //
    // Ratio of the most points the faction has
    //
    public float CradGraceRatio { get { return CradGrace / MAX_FACTION_POINTS; } }
    /// <summary>
    /// Float division by 8, so a score of 6 gives 0.75 and a missing key gives -0.125.
    /// </summary>
    public float CelMechRatio { get { return CelMech / MAX_FACTION_POINTS; } }
    public float MemFoundRatio { get { return MemFound / MAX_FACTION_POINTS; } }

    public int CalendarDay
    {
      get
      {
        return GetInt("CalendarDay", -1);
      }
      set
      {
        SetInt("CalendarDay", value);
      }
    }

    public bool Bootstrapped
    {
      get
      {
        return GetBool("Bootstrapped", false);
      }
    }

		public void BootstrapIfNeeded()
		{
			// Checks only whether the key exists, not its value, so a stored false still skips
			// seeding.
			if (!HasKey("Bootstrapped")) {
				BootstrapAllVariables();
				SetBool("Bootstrapped", true);
			}
		}
		
    //
    // Initialize all Lua variables needed by the game.
    //
    public void BootstrapAllVariables()
    {
      // Overwrites any existing values with 0, false and an empty character. Calling this directly
      // does not set Bootstrapped.
      foreach (GarbenexVariableName name in IntVariables) {
        SetInt(System.Enum.GetName(typeof(GarbenexVariableName), name), 0); 
      }
      foreach (GarbenexVariableName name in BoolVariables) {
        SetBool(System.Enum.GetName(typeof(GarbenexVariableName), name), false); 
      }
      SetString("Character", string.Empty);
    }

    protected override bool Init()
    {
      bool retVal = base.Init();
      if (!retVal) {
        return retVal;
      }

      return retVal;
    }

    private string GetMissionKey(string missionName)
    {
      return string.Format("PLAYED_MISSION_{0}", missionName);
    }
  } // class GarbenexLuaStore

  /// <summary>
  /// Menu option data that also records a faction; the other fields go to the base payload.
  /// </summary>
  [System.Serializable]
  public class GarbenexOptionPayload : OptionPayload
  {
    public GarbenexFaction faction;

    public GarbenexOptionPayload(int idx, string text, bool interactable, string targetBlockName,
        GarbenexFaction faction)
      : base(idx, text, interactable, targetBlockName)
    {
      this.faction = faction;
    }
  }
}
