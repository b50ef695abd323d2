/*
 * Same help overlay behaviour as HelpController, with nothing added.
 */
using UnityEngine;

public class InGameHelpController : HelpController {

	#region Variables
	
	#endregion
	
	#region Unity Functions
	
	#endregion
}
