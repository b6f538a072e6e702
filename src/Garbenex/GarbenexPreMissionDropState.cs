/*
 * Uses GarbenexPreMissionState unchanged, adding no members or overrides.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalnoFen;
using ZalnoFen.StateMachine;
using ZalnoFen.StateMachine.VN;

namespace Garbenex {
    public class GarbenexPreMissionDropState : GarbenexPreMissionState {



    }
}
