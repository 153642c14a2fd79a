/// <summary>
/// Four door names: Calendar and post boxes A, B and C.
/// </summary>
public enum DoorIdentifier { Calendar, PostBoxA, PostBoxB, PostBoxC }
