// Stand-in for NGUI's UIFont (the NGUI UI library can't be had here): a font asset that labels
// point at; FontSwitcher swaps a label's font per language. No glyphs are drawn here.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
