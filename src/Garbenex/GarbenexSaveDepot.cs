/*
 * Stores end-of-game progress as persistent game parameters and unlocks achievements as progress
 * is reached. GameOver maps the current scene name to a faction ending and the GarbenexLuaStore
 * character to a finished character. Each flag setter, when given true, unlocks its own
 * achievement, and also the group-wide one once all three flags of its group are true. Setting a
 * flag to false only stores it.
 */
using ZalnoFen.Serialization;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Fungus;
using ZalnoFen;

namespace Garbenex {
  public class GarbenexSaveDepot : SaveDepot {
    /// <summary>
    /// Casts the base singleton, giving null when the active SaveDepot is of another type.
    /// </summary>
    new public static GarbenexSaveDepot Instance {
      get {
        return SaveDepot.Instance as GarbenexSaveDepot;
      }
    }

    /// <summary>
    /// Stored under the property's own name through nameof, so renaming the property changes the
    /// saved key.
    /// </summary>
    public bool FinishedCG {
      get {
        return this.GetGameParameterBool(nameof(FinishedCG));
      }
      set {
        this.SetGameParameter(nameof(FinishedCG), value);
        if (value) {
          GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_END_CG");

          // Checked after the write, so the last of the three endings triggers the combined
          // achievement; with CM and MF already true, setting CG true unlocks GARBENEX_END_CG and
          // GARBENEX_END_ALL, and each later true set calls UnlockAchievement again.
          if (this.FinishedCG && this.FinishedCM && this.FinishedMF) {
            GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_END_ALL");
          }
        }
      }
    }

    public bool FinishedCM {
      get {
        return this.GetGameParameterBool(nameof(FinishedCM));
      }
      set {
        this.SetGameParameter(nameof(FinishedCM), value);
        if (value) {
          GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_END_CM");
          if (this.FinishedCG && this.FinishedCM && this.FinishedMF) {
            GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_END_ALL");
          }
        }
      }
    }

    public bool FinishedMF {
      get {
        return this.GetGameParameterBool(nameof(FinishedMF));
      }
      set {
        this.SetGameParameter(nameof(FinishedMF), value);
        if (value) {
          GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_END_MF");

          if (this.FinishedCG && this.FinishedCM && this.FinishedMF) {
            GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_END_ALL");
          }
        }
      }
    }

    /// <summary>
    /// The same pattern per character, with GARBENEX_COMP_ALL once LunaTerra, Pluto and Saturn have
    /// each finished.
    /// </summary>
    public bool FinishedAsLunaTerra {
      get {
        return this.GetGameParameterBool(nameof(FinishedAsLunaTerra));
      }
      set {
        this.SetGameParameter(nameof(FinishedAsLunaTerra), value);
        if (value) {
          GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_COMP_LT");
          if (this.FinishedAsLunaTerra && this.FinishedAsPluto && this.FinishedAsSaturn) {
            GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_COMP_ALL");
          }
        }
      }
    }

    public bool FinishedAsPluto {
      get {
        return this.GetGameParameterBool(nameof(FinishedAsPluto));
      }
      set {
        this.SetGameParameter(nameof(FinishedAsPluto), value);
        if (value) {
          GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_COMP_PLU");
          if (this.FinishedAsLunaTerra && this.FinishedAsPluto && this.FinishedAsSaturn) {
            GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_COMP_ALL");
          }
        }
      }
    }

    public bool FinishedAsSaturn {
      get {
        return this.GetGameParameterBool(nameof(FinishedAsSaturn));
      }
      set {
        this.SetGameParameter(nameof(FinishedAsSaturn), value);
        if (value) {
          GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_COMP_SAT");
          if (this.FinishedAsLunaTerra && this.FinishedAsPluto && this.FinishedAsSaturn) {
            GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_COMP_ALL");
          }
        }
      }
    }

    /// <summary>
    /// The two halves are independent: without a scene the character flag is still set, and without
    /// a GarbenexLuaStore the ending flag is still set.
    /// </summary>
    public void GameOver() {
      var lua = GarbenexLuaStore.Instance;

      var scene = GarbenexGameScene.Instance;
      if (scene) {
        var sceneName = scene.gameObject.scene.name;
        // Finishing the CelestialMechanics or CradlesGraces ending as LunaTerra also unlocks
        // GARBENEX_BETRAY; the MemorialFoundation ending does not.
        switch (sceneName) {
          case "CELESTIALMECHANICS":
            this.FinishedCM = true;
            if (lua && lua.CharacterIsLunaTerra) {
              GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_BETRAY");
            }
            break;
          case "CRADLESGRACES":
            this.FinishedCG = true;
            if (lua && lua.CharacterIsLunaTerra) {
              GarbenexStateMachine.Instance.UnlockAchievement("GARBENEX_BETRAY");
            }
            break;
          case "MEMORIALFOUNDATION":
            this.FinishedMF = true;
            break;
          default:
            Debug.LogWarning($"Couldn't resolve scene name?! Name: {sceneName}");
            break;
        }
      } else {
        Debug.LogWarning($"No game scene when calling {nameof(GarbenexSaveDepot)}#{nameof(GameOver)}?!");
      }

      // Characters are tested in the order Pluto, Saturn, LunaTerra, and only the first match is
      // recorded.
      if (lua) {
        if (lua.CharacterIsPluto) {
          this.FinishedAsPluto = true;
        } else if (lua.CharacterIsSaturn) {
          this.FinishedAsSaturn = true;          
        } else if (lua.CharacterIsLunaTerra) {
          this.FinishedAsLunaTerra = true;         
        } else {
          Debug.LogWarning("Could not collect character for game over toggles!!!");
        }
      } else {
        Debug.LogWarning("No GarbenexLuaStore found?!");
      }
    }
  }
}
