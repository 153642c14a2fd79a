/// <summary>
/// Twenty-four static lamp flags, On01 to On24. WorldLampManager finds them by building their names
/// with reflection, so renaming a field breaks that lookup.
/// </summary>
public static class WorldLamps
{
	public static bool On01;
	public static bool On02;
	public static bool On03;
	public static bool On04;
	public static bool On05;
	public static bool On06;
	public static bool On07;
	public static bool On08;
	public static bool On09;
	public static bool On10;
	public static bool On11;
	public static bool On12;
	public static bool On13;
	public static bool On14;
	public static bool On15;
	public static bool On16;
	public static bool On17;
	public static bool On18;
	public static bool On19;
	public static bool On20;
	public static bool On21;
	public static bool On22;
	public static bool On23;
	public static bool On24;
}
