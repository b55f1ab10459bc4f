/*
 * Per-cell state for the level grid: list index, tile position and type, exploration and
 * visibility marks, booleans copied from tile flag bits, and the discoverable mark.
 */
using UnityEngine;

public class LevelCell : MonoBehaviour{
    
    public int index;
    public int tileX;
    public int tileY;
    public int type;
    public int visualType;
    public bool visited;
    public bool mapped;
    public bool fieldOfView;
    //*****************
    //fields of level cell from Tiles flags
    public bool passable;
    public bool losBlocking;
    public bool flamable;
    public bool secret;
    public bool solid;
    public bool avoid;
    public bool water;
    public bool pit;
    //***************** 
    public bool discoverable;
}
