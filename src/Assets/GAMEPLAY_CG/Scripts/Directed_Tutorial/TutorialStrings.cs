/*
 * Holds the coach lines for each tutorial stage as public static strings, which any code can read
 * or reassign; the color tags are TextMeshPro rich text and \n forces a line break in the
 * instruction label.
 */
using UnityEngine;

public class TutorialStrings {

	// Basic Pass Strings

	public static string basicPass_0   = "Alright Rookie.   Passing is simple.\n<color=yellow>Tap the field</color> Where you want to throw the ball.";
	/// <summary>
	/// The basic-pass lines follow the order of the attempts, from the first tap to the prompt that
	/// leads into bullet passes.
	/// </summary>
	public static string basicPass_01  = "The ball goes where you <color=yellow>TAP</color>.";
	public static string basicPass_02  = "The ball arrives chest-high <color=yellow>where you tap </color>.\n Give me one more";
	public static string basicPass_03  = "Pretty Easy huh?  Give me one more.";
	public static string basicPass_04  = "OK, You're really getting the hang of it.";
	public static string basicPass_05  = "Try a long pass.";
	public static string basicPass_06  = "Great.   Click next to learn how to throw a bullet pass";

	// Bullet Pass Strings
	public static string bulletPassIntro_01 = "Throw a Bullet Pass...<color=yellow>Double-tap quickly</color>...Bring the heat! ";
	/// <summary>
	/// Lines shown after failed bullet-pass attempts, growing more direct; attempt 04 ends with the
	/// same upgrade hint that bulletPassSucess_02 uses.
	/// </summary>
	public static string bulletPassAttempt_02 = "You need to tap quicker for a Bullet Pass. Try again.";
	public static string bulletPassAttempt_03 = "Just a little faster for the Bullet Pass.";
	public static string bulletPassAttempt_04 = "I didn't think it was going to be that hard.  You can also increase your throwing power with upgrades";
	/// <summary>
	/// Success lines; the field names keep the spelling Sucess as it stands.
	/// </summary>
	public static string bulletPassSucess_01 = "That's it!   Feels good huh?";
	public static string bulletPassSucess_02 = "You can also increase your throwing power with upgrades";


// Receiver Passes

	public static string receiverPass_0   =  "OK. Let's get a receiver out there.\n<color=yellow>Pay attention to the route line.</color>";
	/// <summary>
	/// Same wording as receiverPass_0, but without the color markup and the line break.
	/// </summary>
	public static string receiverPass_1		= "OK. Let's get a receiver out there.   Pay attention to the route line.";


	// Hot Routes
	public static string HotRoutes_0 = "<color=yellow>HOT ROUTES</color> change a receivers route after the snap.\n <color=yellow>Swipe the receiver in the direction you want him to run.</color>";

}
