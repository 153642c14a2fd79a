using UnityEngine;
using TMPro;
using DG.Tweening;

public class PhoneSlot : MonoBehaviour
{
	public TextMeshPro text;

	public void SetSymbol(char symbol)
	{
		// The first SetSymbol stores the unshifted position, so the '#' and '*' offsets are
		// applied from it instead of stacking.
		if (defaultPos == Vector3.zero)
		{
			defaultPos = transform.localPosition;
		}

		text.text = symbol.ToString();

		Vector3 addPos = Vector3.zero;
		switch (symbol)
		{
			case '#':
				addPos = Vector3.down * 0.06f; break;
			case '*':
				addPos = Vector3.down * 0.39f; break;
		}
		transform.localPosition = defaultPos + addPos;
	}

	public void Clear()
	{
		// Empties the text only; the position keeps its last offset.
		text.text = string.Empty;
	}

	Vector3 defaultPos;
}
