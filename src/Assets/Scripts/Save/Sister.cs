/// <summary>
/// Two sister names, Amalie and Laerke, as enum values.
/// </summary>
public enum Sister { Amalie, Laerke }
