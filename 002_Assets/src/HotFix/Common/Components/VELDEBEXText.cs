/*
 * A UIText subclass with no members of its own, added to the component menu as UI/VELDEBEXText.
 */
using UnityEngine;

[AddComponentMenu("UI/VELDEBEXText")]
public class VELDEBEXText : UIText
{
}
