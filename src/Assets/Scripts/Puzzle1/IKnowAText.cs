/// <summary>
/// Lets SolvedTexts read a text's MeshText and block its leading chars.
/// </summary>
public interface IKnowAText
{
    MeshText MeshText { get; }
    int BlockedChars { set; }
}
