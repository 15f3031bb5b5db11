using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A panel of the packs list: a header and the pack rows it holds.
/// </summary>
public class PackPanel : MonoBehaviour {
    public Text header;
    public PackRow[] rows;
}
