using UnityEngine;
using UnityEngine.UI;

public class DebugOutput : MonoBehaviour 
{

	/// <summary>
	/// The debug text elements that gets written on in ControlSaber.UpdateGyroInput().
	/// </summary>
	private Text debugText;

	/// <summary>
	/// The camera system that this debug element is for.
	/// </summary>
	[Tooltip("Which camera system is this debug element for?")]
	public GameController.CameraSystem cameraSystem;

	/// <summary>
	/// Registers any needed delegates.
	/// </summary>
	private void RegisterEvents(bool toRegister)
	{
		if (toRegister)
		{
			GameEvents.SendDebugOutput += SendDebugOutputListener;
		}
		else
		{
			GameEvents.SendDebugOutput -= SendDebugOutputListener;
		}
	}

	/// <summary>
	/// Sends the debug output listener.
	/// </summary>
	/// <param name="debugOutput">"X: " + x_coord + " Y: " + y_coord + " Z: " + z_coord.</param>
	private void SendDebugOutputListener(string debugOutput)
	{
		// Only the element matching the active camera system shows the text.
		if (cameraSystem == Singleton<GameController>.Instance.cameraSystem)
		{
			// The text is looked up again lazily in case Awake did not find it.
			if (debugText == null)
			{
				InitDebugTextElement();
			}

			if (debugText != null)
			{
				debugText.text = debugOutput;
			}
		}
	}

	void Awake()
	{
		RegisterEvents(true);
		InitDebugTextElement();
	}

	void OnDestroy()
	{
		RegisterEvents(false);
	}

	private void InitDebugTextElement()
	{
		// Guards against being called on a destroyed component.
		if (this != null)
		{
			debugText = GetComponent<Text>();

			if (debugText == null)
			{
				Debug.LogError("DebugOutput class requires finding a UI 'Text' element on this gameObject. Please fix.");
			}
		}
	}

	/// <summary>
	/// Generate a base debug output string based off of 3 float parameters.
	/// </summary>
	/// <returns> "X: " + x_coord + " Y: " + y_coord + " Z: " + z_coord. </returns>
	/// <param name="x">x coord.</param>
	/// <param name="y">y coord.</param>
	/// <param name="z">z coord.</param>
	public static string BaseString(float x, float y, float z)
	{
		// Values are rounded to whole numbers, so 12.6 shows as 13.
		return "X: " + Mathf.Round(x) + " Y: " + Mathf.Round(y) + " Z: " + Mathf.Round(z);
	}
}
