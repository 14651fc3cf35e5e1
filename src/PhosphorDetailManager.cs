/*
 * Chooses a graphics detail level at startup from the device's reported model string and applies
 * it to both the engine quality level and the screen resolution. SetupDetail is the single entry
 * point: it gets a mode from a built-in table of model strings, stores it in the public static
 * DetailMode, then passes that same value to the quality step and the resolution step. The table
 * is searched by substring, and the first entry found inside SystemInfo.deviceModel wins. A device
 * with no matching entry gets HIGH. The class keeps no state besides DetailMode, and nothing in it
 * undoes an earlier call.
 */
using Phosphor.Shared;
using UnityEngine;
using System;
using System.Collections.Generic;// List
using Phosphor.Client;
using LinqTools;
 
/// <summary>
/// Static-only helper: every member is static and no instance state is read, so callers use the
/// class name and never construct it.
/// </summary>
public class PhosphorDetailManager
{
	/// <summary>
	/// Holds the mode chosen by the last SetupDetail call. It reads HIGH until SetupDetail runs, so
	/// code that reads it earlier sees HIGH no matter what the device is. SetupDetail overwrites it
	/// on every call, and the class never reads it back.
	/// </summary>
	public static GameDetailMode DetailMode = GameDetailMode.HIGH;
	
	/// <summary>
	/// Entry point that must run before other code relies on DetailMode. It looks up the mode,
	/// records it, and applies it. Calling it again repeats the lookup, and the resolution step
	/// then scales from whatever Screen.currentResolution reports at that moment.
	/// </summary>
	public static void SetupDetail()
	{
		// The static field is assigned first so that DetailMode already holds the new value once
		// the two apply steps below run.
		DetailMode = PhosphorDetailManager.GetDetailMode();
		// Applies the mode as an engine quality level. This must use the same value that was just
		// stored, so the recorded mode and the active quality setting agree.
		PhosphorDetailManager.UpdateDetailMode (DetailMode);
		// The resolution is scaled after the quality level is set, using the same mode. The two
		// steps are independent, so swapping them would not change either result.
		AdjustResolutionToDetailMode (DetailMode);
	}
	
	/// <summary>
	/// The parameter has the same name as the static field and hides it here, so the value applied
	/// is whatever the caller passes, not necessarily the stored DetailMode.
	/// </summary>
	static void UpdateDetailMode(GameDetailMode DetailMode)
	{
		// The enum's integer value is used directly as the quality level index, so the declaration
		// order of GameDetailMode must match the order of the quality levels configured in the
		// project. Passing false for applyExpensiveChanges lets Unity put off costly changes, such
		// as anti-aliasing, rather than apply them right away.
		QualitySettings.SetQualityLevel ((int)DetailMode, false);
	}

	/// <summary>
	/// Sets a fullscreen resolution that is a fixed fraction of the current display resolution,
	/// with one factor for each detail mode. Both axes get the same factor, so the aspect ratio is
	/// kept apart from integer truncation.
	/// </summary>
	static void AdjustResolutionToDetailMode(GameDetailMode DetailMode)
	{
		// Starts at 1.0 so that any GameDetailMode value not listed in the switch keeps the full
		// current resolution.
		var WidthScale = 1.0f;
		// Even HIGH scales below full size. The largest factor here is 0.7, and full size comes
		// only from the 1.0 fallback.
		switch (DetailMode) 
		{
			// LOW uses the smallest factor. For example, a 1440x2560 display becomes 1440*0.3 =
			// 432 by 2560*0.3 = 768.
			case GameDetailMode.LOW:
				WidthScale = 0.3f;
				break;
			// MEDIUM example: a 1080x1920 display gives 1080*0.6 = 648 and 1920*0.6 = 1152.
			case GameDetailMode.MEDIUM:
				WidthScale = 0.6f;
				break;
			// HIGH renders at 70 percent of each dimension, so about half the pixel count of the
			// full resolution.
			case GameDetailMode.HIGH:
				WidthScale = 0.7f;
				break;
		}

		// A local Resolution struct holds a snapshot of the display size before it is scaled and
		// passed to Screen.SetResolution.
		Resolution ScreenRes = new Resolution ();
		// Screen.currentResolution reports the display's current mode rather than the game window
		// size, so the scale is always taken from the display and not from any earlier reduced
		// window.
		ScreenRes.width = Screen.currentResolution.width;
		// Height is read from the same snapshot source as the width, so both axes scale from one
		// consistent display mode.
		ScreenRes.height = Screen.currentResolution.height;
		ScreenRes.refreshRate = Screen.currentResolution.refreshRate;
		
		// Each product is cast to int, which drops the fraction toward zero, so odd sizes can lose
		// a pixel. The final true asks for fullscreen. Screen.SetResolution takes effect when
		// Unity next applies the screen change, not inside this call.
		Screen.SetResolution ((int)(ScreenRes.width * WidthScale), (int)(ScreenRes.height * WidthScale), true);// Set new resolution

	}
	
	
	/// <summary>
	/// The lookup is the same on every platform: it always goes through the model-string table, and
	/// a non-matching model string falls through to HIGH.
	/// </summary>
	static GameDetailMode GetDetailMode()
	{
		// Pure delegation. It returns whatever the table search finds, including the HIGH default
		// when there is no match.
		return PhosphorDetailManager.GetAndroidDetailMode ();
	}
	
	/// <summary>
	/// One table row, linking a model identifier substring to the mode to use. Only the search in
	/// GetAndroidDetailMode builds or reads these rows.
	/// </summary>
	private struct AndroidDeviceProfile
	{
		/// <summary>
		/// The substring to look for inside SystemInfo.deviceModel. The match is case-sensitive,
		/// and it counts anywhere in the reported string, not only at its start.
		/// </summary>
		public string DeviceModel;
		/// <summary>
		/// A readable label used only in the log line when a row matches. It has no effect on which
		/// mode is chosen.
		/// </summary>
		public string DeviceName;
		/// <summary>
		/// The mode returned when this row is the first to match.
		/// </summary>
		public GameDetailMode DetailMode;
	}
	
	/// <summary>
	/// Finds the detail mode for the running device by a linear scan of a fixed table. It returns
	/// the mode of the first row whose model string appears in SystemInfo.deviceModel, or HIGH when
	/// no row matches.
	/// </summary>
	static GameDetailMode GetAndroidDetailMode()
	{	
		// The table is rebuilt on every call. Row order matters because the scan stops at the
		// first hit: a device reporting "Pixel XL" contains "Pixel", so it matches the earlier
		// "Pixel" row before the "Pixel XL" row is checked. Both rows map to HIGH, so the returned
		// mode is the same either way. When adding a row, place any model string that contains
		// another row's string ahead of it if their modes differ, or the shorter string will win.
		AndroidDeviceProfile[] DeviceProfiles = 
		{
			new AndroidDeviceProfile{DeviceModel = "SC-05G", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920F", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920I", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920X", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920R7", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SAMSUNG-SM-G920AZ", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SAMSUNG-SM-G920A", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920W8", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G9200", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G9208", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G9209", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920K", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920L", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920R6", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920T1", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920S", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920P", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-S906L", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-S907VL", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920T", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920R4", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G920V", DeviceName = "Samsung Galaxy S6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SAMSUNG-SM-G890A", DeviceName = "Samsung Galaxy S6 Active", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "404SC", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SC-04G", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SCV31", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925F", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925I", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925X", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925R7", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SAMSUNG-SM-G925A", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925W8", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G9250", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925K", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925L", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925R6", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925S", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925P", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925T", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925R4", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G925V", DeviceName = "Samsung Galaxy S6 Edge", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G9287", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G9287C", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928C", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928F", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928G", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928I", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928X", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SAMSUNG-SM-G928A", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928W8", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G9280", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928K", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928N0", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928L", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928S", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928P", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928T", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928R4", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G928V", DeviceName = "Samsung Galaxy S6 Edge+", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-G930F", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930X", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930W8", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930K", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930L", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930S", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930R7", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SAMSUNG-SM-G930AZ", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SAMSUNG-SM-G930A", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930VC", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G9300", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G9308", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930R6", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930T1", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930P", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930VL", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930T", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930U", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930R4", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G930V", DeviceName = "Samsung Galaxy S7", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SAMSUNG-SM-G891A", DeviceName = "Samsung Galaxy S7 Active", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SC-02H", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SCV33", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G935F", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G935X", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G935W8", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G935K", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G935L", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G935S", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SAMSUNG-SM-G935A", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G935VC", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G9350", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G935P", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G935T", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G935U", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G935R4", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G935V", DeviceName = "Samsung Galaxy S7 Edge", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SC-02J", DeviceName = "Samsung Galaxy S8", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SCV36", DeviceName = "Samsung Galaxy S8", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G950F", DeviceName = "Samsung Galaxy S8", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G950N", DeviceName = "Samsung Galaxy S8", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G950XN", DeviceName = "Samsung Galaxy S8", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G950W", DeviceName = "Samsung Galaxy S8", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G9500", DeviceName = "Samsung Galaxy S8", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G9508", DeviceName = "Samsung Galaxy S8", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G950U", DeviceName = "Samsung Galaxy S8", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G950U1", DeviceName = "Samsung Galaxy S8", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SC-03J", DeviceName = "Samsung Galaxy S8+", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SCV35", DeviceName = "Samsung Galaxy S8+", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G955F", DeviceName = "Samsung Galaxy S8+", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G955N", DeviceName = "Samsung Galaxy S8+", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G955XN", DeviceName = "Samsung Galaxy S8+", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G955W", DeviceName = "Samsung Galaxy S8+", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G9550", DeviceName = "Samsung Galaxy S8+", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G955U", DeviceName = "Samsung Galaxy S8+", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-G955U1", DeviceName = "Samsung Galaxy S8+", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "SM-N9208", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920C", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920F", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920G", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920I", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920X", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920R7", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SAMSUNG-SM-N920A", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920W8", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N9200", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N9208", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N9200", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920K", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920L", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920R6", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920S", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920P", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920T", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920R4", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "SM-N920V", DeviceName = "Samsung Galaxy Note5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "AS986", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-AS811", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-AS991", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-F500K", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-F500L", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-F500S", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H810", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H811", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H812", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H815", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H818", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H819", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LGLS991", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LGUS991", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LGV32", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "VS986", DeviceName = "LGE LG G4", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H736", DeviceName = "LGE LG G4 Beat", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H735", DeviceName = "LGE LG G4 Beat", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H540", DeviceName = "LGE LG G4 Stylus", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H542", DeviceName = "LGE LG G4 Stylus", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H731", DeviceName = "LGE LG G4 vigor", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H525", DeviceName = "LGE LG G4c", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H525n", DeviceName = "LGE LG G4c", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H734", DeviceName = "LGE LG G4s", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-F700K", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-F700L", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-F700S", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H820", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H820PR", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H830", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H831", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H850", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H858", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H860", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H868", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LGAS992", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LGLS992", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LGUS992", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "RS988", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "VS987", DeviceName = "LGE LG G5", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H840", DeviceName = "LGE LG G5 SE", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H845", DeviceName = "LGE LG G5 SE", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-H848", DeviceName = "LGE LG G5 SE", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "LG-AS993", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "LG-H870", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "LG-H870DS", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "LG-H870S", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "LG-H871", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "LG-H872", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "LG-H872PR", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "LG-H873", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "LG-LS993", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "LGM-G600K", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "LGM-G600L", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "LGM-G600S", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "LGUS997", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "VS988", DeviceName = "LGE LG G6", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "Nexus 6", DeviceName = "Motorola Nexus 6", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "Nexus 6P", DeviceName = "Huawei Nexus 6P", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "Nexus 5X", DeviceName = "LGE Nexus 5X", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "Pixel", DeviceName = "Google Pixel", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "Pixel C", DeviceName = "Google Pixel C", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "Pixel XL", DeviceName = "Google Pixel XL", DetailMode = GameDetailMode.HIGH},
			new AndroidDeviceProfile{DeviceModel = "EVA-AL00", DeviceName = "Huawei P9", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "EVA-AL10", DeviceName = "Huawei P9", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "EVA-CL00", DeviceName = "Huawei P9", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "EVA-DL00", DeviceName = "Huawei P9", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "EVA-L09", DeviceName = "Huawei P9", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "EVA-L19", DeviceName = "Huawei P9", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "EVA-L29", DeviceName = "Huawei P9", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "EVA-TL00", DeviceName = "Huawei P9", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "HUAWEI VNS-L52", DeviceName = "Huawei P9 Lite PREMIUM", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "VIE-AL10", DeviceName = "Huawei P9 Plus", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "VIE-L09", DeviceName = "Huawei P9 Plus", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "VIE-L29", DeviceName = "Huawei P9 Plus", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "HUAWEI VNS-L21", DeviceName = "Huawei P9 lite", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "HUAWEI VNS-L22", DeviceName = "Huawei P9 lite", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "HUAWEI VNS-L23", DeviceName = "Huawei P9 lite", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "HUAWEI VNS-L31", DeviceName = "Huawei P9 lite", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "HUAWEI VNS-L53", DeviceName = "Huawei P9 lite", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "HUAWEI VNS-L62", DeviceName = "Huawei P9 lite", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "DIG-L03", DeviceName = "Huawei P9 lite smart", DetailMode = GameDetailMode.LOW},
			new AndroidDeviceProfile{DeviceModel = "DIG-L23", DeviceName = "Huawei P9 lite smart", DetailMode = GameDetailMode.LOW},
		};
		
		// Logs the raw model string so that a device getting an unexpected mode can be traced
		// against the table's substrings.
		Debug.Log("Setup Android Detail on device: "+SystemInfo.deviceModel);
		// The fallback result: any device whose model string matches no row, including non-mobile
		// platforms, gets HIGH quality and the 0.7 resolution factor.
		GameDetailMode detailMode = GameDetailMode.HIGH;
		

		// The scan runs in array order, and at most one row decides the result.
		for (int i = 0; i < DeviceProfiles.Length; i++) 
		{
			// Substring test with the row as the needle. For example, "SAMSUNG-SM-G920A" in the
			// table matches a reported model of exactly that string or any longer string that
			// contains it. A shorter reported string such as "SM-G920A" would not match that row.
			if ( SystemInfo.deviceModel.Contains (DeviceProfiles [i].DeviceModel) ) 
			{
				// Logs both the label and the matched substring, which shows which row caught the
				// device when several rows could contain it.
				Debug.Log("Found device named: "+DeviceProfiles [i].DeviceName+" with model: "+DeviceProfiles [i].DeviceModel+" with detail: "+DeviceProfiles [i].DetailMode);
				// Replaces the HIGH default with the first matching row's mode.
				detailMode = DeviceProfiles [i].DetailMode;
				// Stops at the first hit. Later rows, including any that repeat or extend the same
				// model string, are never consulted for this device.
				break;
			}
		}

		// Returns either the first matching row's mode or HIGH. The caller then stores it and
		// applies it to the quality level and the resolution.
		return detailMode;
		
	}



}
