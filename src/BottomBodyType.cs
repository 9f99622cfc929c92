/*
 * Lists bottom body variants; Any is 0, BottomA–BottomJ are 1–10, COUNT is 11.
 */
using UnityEngine;

public enum BottomBodyType 
{
    Any = 0,
    BottomA,
    BottomB,
    BottomC,
    BottomD,
    BottomE,
    BottomF,
    BottomG,
    BottomH,
    BottomI,
    BottomJ,
    COUNT
}
