// Stand-in for the 2D Toolkit (tk2d) plug-in (not the real library): a sprite that only holds its colour.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Color color = Color.white;
}
