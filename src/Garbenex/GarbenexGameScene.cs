/*
 * Scene component for a mission. At start it titles the log category after the mission, and it
 * places character transforms into preset screen slots. Awake re-activates the direct children of
 * the aspect fitter root, and Start looks up the mission title. SetCharacterPositions picks a
 * layout from the scene name and copies each slot's anchors and position onto a character. Outside
 * play mode it also bakes those anchors into each actor's defaults.
 */
using ZalnoFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

namespace Garbenex
{
  public class GarbenexGameScene : GameScene
  {
    [SerializeField]
    private GameObject aspectFitterRoot;

    [SerializeField]
    private GameObject spriteRoot;

    [SerializeField]
    private RectTransform ulRoot;

    [FormerlySerializedAs("primaryRoot")]
    [SerializeField]
    private RectTransform llRoot;

    [FormerlySerializedAs("secondaryRoot")]
    [SerializeField]
    private RectTransform urRoot;

    [SerializeField]
    private RectTransform lrRoot;

    [SerializeField]
    private RectTransform centerRoot;

    [SerializeField]
    private RectTransform ltRoot;

    [SerializeField]
    private RectTransform plutoRoot;

    [SerializeField]
    private RectTransform saturnRoot;

    [SerializeField]
    private RectTransform europaRoot;

    [SerializeField]
    private RectTransform marsRoot;

    [SerializeField]
    private RectTransform mercuryRoot;

    [SerializeField]
    private RectTransform hallimedeRoot;

    [SerializeField]
    private RectTransform iapetusRoot;

    public static GarbenexGameScene Instance
    {
      get
      {
        return GameScene.Instance as GarbenexGameScene;
      }
    }

    protected override void Awake() {
      base.Awake();

      // make sure all parents are active
      foreach (Transform child in aspectFitterRoot.transform) {
        GameObject childGo = child.gameObject;
        if (!childGo.activeSelf)
          childGo.SetActive(true);
      }
    }

    protected override void Start ()
    {
      base.Start ();

      // Title the log category after this mission
      string missionName = gameObject.scene.name;
      // The looked-up title is replaced for the three solo bootup missions. That comparison
      // lowercases the scene name, so a scene named Palone matches palone.
      string missionTitle = GarbenexStateMachine.Instance.MissionSelectState
        .GetTitleForMission(missionName);

      switch (missionName.ToLower()) {
        case "ltalone":
          missionTitle = "BOOTUP: Luna-Terra (Alone)";
          break;
        case "palone":
          missionTitle = "BOOTUP: Pluto (Alone)";
          break;
        case "salone":
          missionTitle = "BOOTUP: Saturn (Alone)";
          break;
      }

      // The MISSION: prefix is added here, so scene SALONE becomes MISSION: BOOTUP: Saturn
      // (Alone).
      GarbenexStateMachine.Instance.LogRollState.SetLogCategoryTitle(
        "MISSION: " + missionTitle,
        true, // apply date
        false 
      );
    }

		public override string GetDescription()
		{
			return string.Empty;
		}

    private string SceneName
    {
      get { return gameObject.scene.name; }
    }

    public bool PlutoIsCenter
    {
      get
      {
        return SceneName == "SPECIAL" ||
          SceneName == "CELESTIALMECHANICS" ||
          SceneName == "CRADLESGRACES" ||
          SceneName == "MEMORIALFOUNDATION";
      }
    }

    public bool PlutoIsUpperRight
    {
      get
      {
        // Case-sensitive prefix test, which is also true for SPECIAL.
        return SceneName.StartsWith("SP");
      }
    }

    public bool PlutoIsUpperLeft
    {
      get
      {
        // Palone is compared case-sensitively here, unlike the lowercased match in Start.
        return SceneName == "Palone" ||
          SceneName.StartsWith("PLT");
      }
    }

    // Set the characters to their default arrangement, and clear out the
    // 'edit' flag, as they have been baked into place!
    public void SetCharacterPositions()
    {
      // Order matters. SPECIAL also starts with SP, so it gets the center layout only because this
      // test comes before the upper-right one. A scene matching none of the three gets the default
      // layout.
      if (PlutoIsCenter)
      {
        ResetFromTo(centerRoot, plutoRoot);
        ResetFromTo(llRoot, saturnRoot);
        ResetFromTo(lrRoot, ltRoot);
        ResetFromTo(urRoot, iapetusRoot);
      }
      else if (PlutoIsUpperRight)
      {
        ResetFromTo(urRoot, plutoRoot);
        ResetFromTo(llRoot, marsRoot);
      }
      else if (PlutoIsUpperLeft)
      {
        ResetFromTo(ulRoot, plutoRoot);
        ResetFromTo(llRoot, marsRoot);
        ResetFromTo(lrRoot, ltRoot);
      }
      else {
        // default old behavior
        ResetFromTo(centerRoot, plutoRoot);
        ResetFromTo(llRoot, saturnRoot);
        ResetFromTo(lrRoot, ltRoot);
      }
    }

    /// <summary>
    /// Copies pivot, anchors and anchored position from the slot onto the character transform, then
    /// gives the same anchors to its Actor. The target is expected to carry an Actor component.
    /// </summary>
    private void ResetFromTo(RectTransform from, RectTransform to)
    {
      Actor actor = to.GetComponent<Actor>();

      // Make them the same!
      to.pivot = from.pivot;
      to.anchorMin = from.anchorMin;
      to.anchorMax = from.anchorMax;
      to.anchoredPosition = from.anchoredPosition;

      // This is how we can get the desprate peices into place by the time
      // the player sees the scene.
      actor.ResetAnchor(from.anchorMin, from.anchorMax);

      if (!Application.isPlaying) {
        // Then we clear out the fact that it was in edit mode by 'baking'
        // it into default state :)
        actor.BakeAnchorsIntoDefault(from.anchorMin, from.anchorMax);
      }
    }

  } // class GarbenexGameScene
}
