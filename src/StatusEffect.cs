/*
 * Holds per-stat modifiers, a turn count and a debuff-after flag.
 */
using UnityEngine;

public class StatusEffect {

    public int mSTRmod = 0;
    public int mMAGmod = 0;
    public int mAGImod = 0;
    public int mVITmod = 0;

    public int mTurns = 0;
    public bool mDebuffAfter = false;
}
