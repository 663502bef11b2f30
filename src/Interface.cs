/*
 * Base class for the UI screens. It links each screen to the game master model, and Show and Hide
 * toggle the object and move it on or off screen. Screens queue void, bool or int callbacks and
 * then call FadeAndChangeState. Its coroutine raises the fade-in event, waits half a second, and
 * runs the queued callbacks once in the order bool, int, void. Afterwards it can raise the
 * fade-out event. Callbacks are accepted only while the model allows a state switch.
 */
using UnityEngine;
using System.Collections;

public class Interface : GameStatusListenerMono {
	
	public delegate void FadeDelegateVoid();
	public delegate void FadeDelegateBool(bool fadeBool);
	public delegate void FadeDelegateInt (int fadeInt);

	/// <summary>
	/// Static, so a single fade handler serves every screen.
	/// </summary>
	public static event System.Action UiFadeInEvent;
	public static event System.Action UiFadeOutEvent;

	[System.NonSerialized]
	public RectTransform rectTransform;

	private FadeDelegateVoid fadeDelegateVoid;
	private FadeDelegateBool fadeDelegateBool;
	private FadeDelegateInt fadeDelegateInt;
	
	//-------------------------------------------------------------------------------------------------------
	public virtual void OnEnable () {
		Startup ();
	}

	//-------------------------------------------------------------------------------------------------------
	public virtual void Startup () {
		// The model is fetched and the status listener set up only once, on the first enable.
		if (gameMasterModel == null) {
			gameMasterModel = GetScripts.GetGameMasterView ().Model;
			SetupGameStatusListener (gameMasterModel);
		}

		if (rectTransform == null) {
			rectTransform = GetComponent<RectTransform>();
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public virtual void OnDestroy () {
		TearDown ();
	}

	//-------------------------------------------------------------------------------------------------------
	public virtual void TearDown() {
		TearDownGameStatusListener();
	}

	//-------------------------------------------------------------------------------------------------------	
	public virtual void Show () {
		gameObject.SetActive (true);
		rectTransform.localPosition = Vector3.zero;
		FadeToNewState ();
	}
	//-------------------------------------------------------------------------------------------------------
	public virtual void Hide() {
		gameObject.SetActive (false);
		// Besides deactivating, the screen is moved 5000 units along x; Show puts it back at the
		// origin.
		rectTransform.localPosition = new Vector3 (5000f, 0f, 0f);
	}
	//-------------------------------------------------------------------------------------------------------
	public void SetVoidDelegate(FadeDelegateVoid[] voidDelegates){
		if (!gameMasterModel.CanSwitchState)
			return;

		// Earlier queued void callbacks are dropped, and the array entries are combined so they
		// run in array order.
		fadeDelegateVoid = null;

		foreach (FadeDelegateVoid del in voidDelegates) {
			fadeDelegateVoid += del;
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public void SetBoolDelegate(FadeDelegateBool boolDelegate){
		if (!gameMasterModel.CanSwitchState)
			return;

		fadeDelegateBool = boolDelegate;
	}
	//-------------------------------------------------------------------------------------------------------
	public void SetIntDelegate(FadeDelegateInt intDelegate){
		if (!gameMasterModel.CanSwitchState)
			return;

		fadeDelegateInt = intDelegate;
	}

	//-------------------------------------------------------------------------------------------------------
	public void FadeAndChangeState(bool fadeBack){
		// These overloads default the bool argument to true and the int argument to 0.
		FadeAndChangeState (fadeBack, true, 0);
	}
	//-------------------------------------------------------------------------------------------------------
	public void FadeAndChangeState(bool fadeBack, int fadeInt){
		FadeAndChangeState (fadeBack, true, fadeInt);
	}
	//-------------------------------------------------------------------------------------------------------
	public void FadeAndChangeState(bool fadeBack, bool fadeBool){
		FadeAndChangeState (fadeBack, fadeBool, 0);
	}
	//-------------------------------------------------------------------------------------------------------
	public void FadeAndChangeState(bool fadeBack, bool fadeBool, int fadeInt){
		if (gameMasterModel.CanSwitchState) {
			// A state change is registered only when the fade will not come back; with fadeBack
			// true the caller stays on this screen.
			if(!fadeBack){
				gameMasterModel.RegisterForStateChange();
			}

			StartCoroutine(FadeAndChangeCoroutine(fadeBack, fadeBool, fadeInt));
		}

	}
	//-------------------------------------------------------------------------------------------------------
	public void FadeToNewState(){
		if (UiFadeOutEvent != null) {
			UiFadeOutEvent ();
		}
	}
	//-------------------------------------------------------------------------------------------------------
	IEnumerator FadeAndChangeCoroutine(bool fadeBack, bool fadeBool, int fadeInt){
		// With no fade-in handler, the queued callbacks are neither run nor cleared, and the
		// coroutine only waits one frame.
		if (UiFadeInEvent != null) {
			UiFadeInEvent ();
			yield return new WaitForSeconds (0.5f);
			
			if (fadeDelegateBool != null) {
				fadeDelegateBool(fadeBool);
				// Each callback is cleared after it runs, so a later fade does not repeat it.
				fadeDelegateBool = null;
			}
			if(fadeDelegateInt != null){
				fadeDelegateInt(fadeInt);
				fadeDelegateInt = null;
			}
			if(fadeDelegateVoid != null){
				fadeDelegateVoid ();
				fadeDelegateVoid = null;
			}
		} else {
			yield return null;
		}
		
		// Raising the fade-out event here ends the fade on the new content.
		if (fadeBack) {
			FadeToNewState();
		}
	}
}
