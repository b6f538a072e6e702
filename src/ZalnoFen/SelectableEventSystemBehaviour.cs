using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZalnoFen.Serialization;

namespace ZalnoFen {
	public class SelectableEventSystemBehaviour : MonoBehaviour {
		[SerializeField]
		private GameObject nativeEventSystem;
		[SerializeField]
		private GameObject inControlEventSystem;

		protected virtual void Awake(){
			bool bUseInputControlEventSystem = false;
#if USE_INCONTROL_INPUT
			bUseInputControlEventSystem = true;
#else
			bUseInputControlEventSystem = false;
#endif
			if(bUseInputControlEventSystem){
				
				if(inControlEventSystem){
					inControlEventSystem.SetActive(true);
				}
				if(nativeEventSystem){
					GameObject.DestroyImmediate(nativeEventSystem);
				}
			}
			else{
				if(nativeEventSystem){
					nativeEventSystem.SetActive(true);
				}
				if(inControlEventSystem){
					GameObject.DestroyImmediate(inControlEventSystem);
				}
			}
		}
	}
}
