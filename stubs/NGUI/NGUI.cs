// Stand-in for NGUI, the UI plug-in of the scenes: a label's text and a button's state.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UIButton : MonoBehaviour
{
    public Color defaultColor;
}
