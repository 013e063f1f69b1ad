/*
 * A component holding a chosen TEXT_TYPES value and private fields for a TextTypes asset and a
 * UILabel; it declares no methods.
 */
using UnityEngine;

public class TextTypesLoader : MonoBehaviour
{
	public TextTypes.TEXT_TYPES textType;
	TextTypes textTypes;
	UILabel uiLabel;
}
