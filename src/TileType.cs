/*
 * Enumerates tile kinds; None, the first member, is the default value zero.
 */
using UnityEngine;

public enum TileType {
    None,
    Diggable,
    Wall,
    Rock,
    Door,
    Pickup,
    Key,
    Exit
}
