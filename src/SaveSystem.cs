/*
 * Keeps game progress in three keyed dictionaries (bool, int, float) and persists them to one save
 * file through a fixed 1024-byte buffer. Save copies static flags from across the game into the
 * dictionaries and writes the file. Load reads the file back, pushes the stored values into those
 * statics, and resets others that are never saved. The file stream, memory stream, reader and
 * writer are shared static state, opened once when the class initialises. ToggleFileStream(false)
 * must be undone before the next Load or Save.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public static class SaveSystem
{

	public static int CurrentLevel;
	public static bool IsAmalie;

	/// <summary>
	/// Keys here must match the names used in Load and Save exactly; an unknown key just yields the
	/// default.
	/// </summary>
	static readonly Dictionary<string, bool> saveBools = new Dictionary<string, bool>();
	static readonly Dictionary<string, int> saveInts = new Dictionary<string, int>();
	static readonly Dictionary<string, float> saveFloats = new Dictionary<string, float>();

	/// <summary>
	/// The reader and writer share this buffer through memStream. A MemoryStream over a fixed array
	/// cannot grow, so serialised data beyond 1024 bytes throws.
	/// </summary>
	static readonly byte[] saveBytes = new byte[1024];
	static readonly MemoryStream memStream = new MemoryStream(saveBytes);
	static readonly BinaryWriter writer = new BinaryWriter(memStream);
	static readonly BinaryReader reader = new BinaryReader(memStream);

	/// <summary>
	/// Stays true after Load(true) until the next Load(false), and while it is set every Get
	/// returns its default.
	/// </summary>
	static bool Resetting;
	static bool LoadedFromFile;

	public static bool FoundSaveGame
	{
		// True only when the file held data and the player either has a level above zero or has
		// entered the first hub.
		get { return LoadedFromFile && (CurrentLevel > 0 || Hub01.HasBeenEntered); }
	}

	public static void Load(bool reset = false)
	{
		Resetting = reset;
		LoadedFromFile = LoadFromFile();

		// Runs after LoadFromFile, so an empty or reset file gives 0 and false here.
		CurrentLevel = GetInt("Level");
		IsAmalie = GetBool("Amalie");
		TimeCounter.SecondsPlayed = GetInt("Time");

		//Reset statics manually
		Controll.SwipedALot = false;
		CutScene.IsPlaying = false;
		ZoomCam.Zooming = false;
		VerticalSwipeCam.AnimatingCam = false;
		TapCircles.LightAngle = 0;
		TicketBooth.ZoomedIn = false;
		RoomManager.IsChanging = false;
		WindAndForce.CurrentForce = 0;
		WindAndForce.ClockAngle = 0;
		Raven_Beak.canCraw = true;
		TimeCounter.DoTheCounting = true;
		LocalUIAnchor.ItemVisible = false;
		LocalUIAnchor.cam = null;
		UIItemDisplay.IsAnimating = UIItemDisplay.IsVisible = false;
		UIItemDisplay.item = null;
		UIItemDisplay.complexItem = null;
		UIManager.TappedUI = false;
		BackButton.TriggeredButton = false;
		GemMaster.GemAnim = false;
		ClockShopOpening.IsOpen = false;

		//Load logic from file
		Hub01.HasBeenEntered = GetBool("01.Entered");
		Hub01.FacingDir = GetInt("01.Dir");
		SteamMachine.IsRunning = GetBool("01.SteamMachine");
		LightBulbSwitch.SwitchedOn = GetBool("01.MothBulb");
		JackBox.Solved = GetBool("01.JackBox");
		Moth.NoTapWhileFlying = false;
		CalendarManager.Solved = GetBool("01.Calendar");
		CalendarManager.dayCorrect = false;
		Radio.AdjustingStation = false;
		RadioJumble.ShowedBug = false;
		MachineListener.OpenedUp = GetBool("01.Well");
		GetTicketKey.FoundTicketBoothButton = GetBool("01.GotButton");
		TicketBoothButtonInserter.InsertedIt = GetBool("01.UsedButton");
		GridManager.SolvedLevel1 = GetBool("01.Train");

		Hub02.FacingDir = GetInt("02.Dir");
		HouseRope.HasFallen = GetBool("02.Rope");
		PuddleText.Spilled = GetBool("02.Wine");
		HuntTheLizzard.Trapped = GetBool("02.Lizzard");
		BellManager.DoorOpened = GetBool("02.Bells");
		BarrelCrash.OpenBottom = GetBool("02.Barrel");
		SolvedTexts.Solved = false;
		
		Clockshop02_Night.HasBeenEntered = GetBool("02.Night");
		ClockShopClockManager.IsSolved = GetBool("02.ClockLid");
		ClockShopClockManager.SuckedInRaven = GetBool("02.TrappedRaven");
		ClockShopOpening.HasSecretKey = GetBool("02.Key");
		ClickPostBox.GotEnvelope = GetBool("02.GotLetter");
		ClickPostBox.SendEnvelope = GetBool("02.SendLetter");
		CombinationManager.DoorOpenA = GetBool("02.PostBox");
		GridManager.SolvedLevel2 = GetBool("02.Train");

		Hub03.FacingDir = GetInt("03.Dir");
		WorldLampManager.GateOpened = GetBool("03.Gate");
		WorldLamps.On01 = GetBool("On01");
		WorldLamps.On02 = GetBool("On02");
		WorldLamps.On03 = GetBool("On03");
		WorldLamps.On04 = GetBool("On04");
		WorldLamps.On05 = GetBool("On05");
		WorldLamps.On06 = GetBool("On06");
		WorldLamps.On07 = GetBool("On07");
		WorldLamps.On08 = GetBool("On08");
		WorldLamps.On09 = GetBool("On09");
		WorldLamps.On10 = GetBool("On10");
		WorldLamps.On11 = GetBool("On11");
		WorldLamps.On12 = GetBool("On12");
		WorldLamps.On13 = GetBool("On13");
		WorldLamps.On14 = GetBool("On14");
		WorldLamps.On15 = GetBool("On15");
		WorldLamps.On16 = GetBool("On16");
		WorldLamps.On17 = GetBool("On17");
		WorldLamps.On18 = GetBool("On18");
		WorldLamps.On19 = GetBool("On19");
		WorldLamps.On20 = GetBool("On20");
		WorldLamps.On21 = GetBool("On21");
		WorldLamps.On22 = GetBool("On22");
		WorldLamps.On23 = GetBool("On23");
		WorldLamps.On24 = GetBool("On24");
		Phone.IsSolved = GetBool("03.Phone");
		WheelNameManager.IsSolved = GetBool("03.Cage");
		CombinationManager.DoorOpenB = GetBool("03.BoxB");
		CombinationManager.DoorOpenC = GetBool("03.BoxC");
		MorseMachine.ButtonGlows = GetBool("03.Button");
		Generator.IsRunning = GetBool("03.Generator");
	}

	public static void Save()
	{
		// Skips writing altogether when MainMenu.Load is false.
		if (!MainMenu.Load) return;

		SetInt("Level", CurrentLevel);
		SetBool("Amalie", SisterSet.Amalie);
		SetInt("Time", TimeCounter.SecondsPlayed);

		SetBool("01.Entered", Hub01.HasBeenEntered);
		SetInt("01.Dir", Hub01.FacingDir);
		SetBool("01.SteamMachine", SteamMachine.IsRunning);
		SetBool("01.MothBulb", LightBulbSwitch.SwitchedOn);
		SetBool("01.JackBox", JackBox.Solved);
		SetBool("01.Calendar", CalendarManager.Solved);
		SetBool("01.Well", MachineListener.OpenedUp);
		SetBool("01.GotButton", GetTicketKey.FoundTicketBoothButton);
		SetBool("01.UsedButton", TicketBoothButtonInserter.InsertedIt);
		SetBool("01.Train", GridManager.SolvedLevel1);

		SetInt("02.Dir", Hub02.FacingDir);
		SetBool("02.Rope", HouseRope.HasFallen);
		SetBool("02.Wine", PuddleText.Spilled);
		SetBool("02.Lizzard", HuntTheLizzard.Trapped);
		SetBool("02.Bells", BellManager.DoorOpened);
		SetBool("02.Barrel", BarrelCrash.OpenBottom);

		SetBool("02.Night", Clockshop02_Night.HasBeenEntered);
		SetBool("02.ClockLid", ClockShopClockManager.IsSolved);
		SetBool("02.TrappedRaven", ClockShopClockManager.SuckedInRaven);
		SetBool("02.Key", ClockShopOpening.HasSecretKey);
		SetBool("02.GotLetter", ClickPostBox.GotEnvelope);
		SetBool("02.SendLetter", ClickPostBox.SendEnvelope);
		SetBool("02.PostBox", CombinationManager.DoorOpenA);
		SetBool("02.Train", GridManager.SolvedLevel2);

		SetInt("03.Dir", Hub03.FacingDir);
		SetBool("03.Gate", WorldLampManager.GateOpened);
		SetBool("On01", WorldLamps.On01);
		SetBool("On02", WorldLamps.On02);
		SetBool("On03", WorldLamps.On03);
		SetBool("On04", WorldLamps.On04);
		SetBool("On05", WorldLamps.On05);
		SetBool("On06", WorldLamps.On06);
		SetBool("On07", WorldLamps.On07);
		SetBool("On08", WorldLamps.On08);
		SetBool("On09", WorldLamps.On09);
		SetBool("On10", WorldLamps.On10);
		SetBool("On11", WorldLamps.On11);
		SetBool("On12", WorldLamps.On12);
		SetBool("On13", WorldLamps.On13);
		SetBool("On14", WorldLamps.On14);
		SetBool("On15", WorldLamps.On15);
		SetBool("On16", WorldLamps.On16);
		SetBool("On17", WorldLamps.On17);
		SetBool("On18", WorldLamps.On18);
		SetBool("On19", WorldLamps.On19);
		SetBool("On20", WorldLamps.On20);
		SetBool("On21", WorldLamps.On21);
		SetBool("On22", WorldLamps.On22);
		SetBool("On23", WorldLamps.On23);
		SetBool("On24", WorldLamps.On24);
		SetBool("03.Phone", Phone.IsSolved);
		SetBool("03.Cage", WheelNameManager.IsSolved);
		SetBool("03.BoxB", CombinationManager.DoorOpenB);
		SetBool("03.BoxC", CombinationManager.DoorOpenC);
		SetBool("03.Button", MorseMachine.ButtonGlows);
		SetBool("03.Generator", Generator.IsRunning);


		SaveToFile();
	}

	#region File Stuff

	/// <summary>
	/// Opened when the class is first used and kept open. OpenOrCreate turns a missing file into an
	/// empty one, which Load treats as no save.
	/// </summary>
	static FileStream fileStream = new FileStream(Application.persistentDataPath + "/savegame.tkt", FileMode.OpenOrCreate, FileAccess.ReadWrite);

	static bool LoadFromFile()
	{
		//Reset
		if (Resetting)
		{
			// Truncating makes the empty check below return false. The dictionaries are not
			// cleared, so the Resetting check in the getters is what hides their old values.
			fileStream.SetLength(0);
		}

		//Check if empty
		if (fileStream.Length == 0)
		{
			return false;
		}

		//Load entire file into byte array
		fileStream.Position = 0;
		fileStream.Read(saveBytes, 0, (int)fileStream.Length);
        // Undoes the index shift over the whole buffer before any field is parsed.
        MixBytes(saveBytes, saveBytes.Length, false);

		memStream.Position = 0;

		//Write into game data
		saveBools.Clear();
		// The layout is a count followed by that many key and value pairs, for bools, ints and
		// floats in that order. Keys are BinaryWriter's length-prefixed strings.
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			saveBools.Add(reader.ReadString(), reader.ReadBoolean());
		}

		saveInts.Clear();
		count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			saveInts.Add(reader.ReadString(), reader.ReadInt32());
		}

		saveFloats.Clear();
		count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			saveFloats.Add(reader.ReadString(), reader.ReadSingle());
		}
		return true;
	}

	static void SaveToFile()
	{
		//Write
		memStream.Position = 0;
		writer.Write(saveBools.Count);
		foreach (KeyValuePair<string, bool> v in saveBools)
		{
			writer.Write(v.Key);
			writer.Write(v.Value);
		}

		writer.Write(saveInts.Count);
		foreach (KeyValuePair<string, int> v in saveInts)
		{
			writer.Write(v.Key);
			writer.Write(v.Value);
		}

		writer.Write(saveFloats.Count);
		foreach (KeyValuePair<string, float> v in saveFloats)
		{
			writer.Write(v.Key);
			writer.Write(v.Value);
		}

		// The number of bytes actually serialised. Only these are shifted, though the full buffer
		// is written to the file.
		int length = (int)memStream.Position;

		MixBytes(saveBytes, length, true);

		//Write
		fileStream.Position = 0;
		fileStream.Write(saveBytes, 0, saveBytes.Length);
		fileStream.Flush();
	}

	#endregion

	#region Values
	public static void SetBool(string key, bool value)
	{
		// Overwrites an existing key or adds a new one, so each key appears once in the file.
		if (saveBools.ContainsKey(key)) saveBools[key] = value;
		else saveBools.Add(key, value);
	}

	public static bool GetBool(string key, bool defaultValue = false)
	{
		return saveBools.ContainsKey(key) && !Resetting ? saveBools[key] : defaultValue;
	}

	public static void SetInt(string key, int value)
	{
		if (saveInts.ContainsKey(key)) saveInts[key] = value;
		else saveInts.Add(key, value);
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		return saveInts.ContainsKey(key) && !Resetting ? saveInts[key] : defaultValue;
	}

	public static void SetFloat(string key, float value)
	{
		if (saveFloats.ContainsKey(key)) saveFloats[key] = value;
		else saveFloats.Add(key, value);
	}

	public static float GetFloat(string key, float defaultValue = 0)
	{
		return saveFloats.ContainsKey(key) && !Resetting ? saveFloats[key] : defaultValue;
	}
	#endregion

	static void MixBytes(byte[] bytes, int length, bool up)
	{
		for (int i = 0; i < length; i++)
		{
			// Adds (save) or subtracts (load) each byte's index and wraps the result into 0–255
			// with Mathf.Repeat. For example, byte 250 at index 10 becomes 260 → 4 on save, and 4
			// − 10 = −6 → 250 on load.
			bytes[i] = (byte)Mathf.Repeat(bytes[i] + (up ? i : -i), 256);
		}
	}

	public static void ToggleFileStream(bool enable)
	{
		if (enable)
		{
			// Reopens the same path as the static initialiser; call this with true after a false
			// before loading or saving again.
			fileStream = new FileStream(Application.persistentDataPath + "/savegame.tkt", FileMode.OpenOrCreate, FileAccess.ReadWrite);
		}
		else
		{
			fileStream.Close();
		}
	}

}
