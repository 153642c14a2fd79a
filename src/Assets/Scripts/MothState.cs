/// <summary>
/// Four moth states: Flight, OnBulb, Crazy and OnTap.
/// </summary>
public enum MothState { Flight, OnBulb, Crazy, OnTap }
