/*
 * Bit flags for cloud regions, one bit each, so several regions can combine in one value.
 */
using System;

[Flags]
public enum CloudRegionFlag
{
    eu = 0x1,
    us = 0x2,
    asia = 0x4,
    jp = 0x8,
    au = 0x10
}
