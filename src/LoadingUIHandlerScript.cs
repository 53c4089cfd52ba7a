/*
 * Holds the loading animation and checks that it is assigned, logging an error that names any
 * missing reference.
 */
using UnityEngine;
using System.Reflection;

public class LoadingUIHandlerScript : NUIObjectSetHandlerScript {
	// Loading UI Components
	public Animation animationLoading;
	
	protected bool CheckReferenceCorrect_(){
		bool isSuccess = true;
		
		// Reference Check
		AppReference.ResetStringBuilder ();
		// Uses the shared string builder, reset on the line above, so the log names only this
		// check.
		AppReference.AppendLogCheckCorrectReference<Animation>(ref isSuccess, animationLoading, "animationLoading");
		
		if(false == isSuccess)
		{
			Log.OutputError(name + " :: " + MethodBase.GetCurrentMethod() + " : Can not found " + AppReference.stringBuilder.ToString());
		}
		
		// finish
		return isSuccess;
	} // end CheckReferenceCorrect
}
