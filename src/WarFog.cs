/*
 * Keeps a fog-of-war texture with one texel per tile corner, drawn on a plane made from
 * warFogPrefab. init must run first, since it builds the plane and texture that updateVisibility
 * writes. Each update colors a texel by the shared state of the four cells around it: visible,
 * else visited, else mapped, else unvisited.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WarFog : MonoBehaviour {

    public GameObject warFogPrefab;
    public bool isEnabled;

    public float layer = 1;
    public Color visibleColor = new Color(0, 0, 0, 0);
    public Color visitedColor = new Color(0, 0, 0, 0.5f);
    public Color mappedColor = new Color(0, 0, 0.5f, 1);
    public Color unvisitedColor = new Color(0, 0, 0, 1);
    private int[] pixels;
    private GameObject fogOfWarPlane;
    private Texture2D fogTexture;

    // Use this for initialization
    void Start () {
        
    }
	
    // Update is called once per frame
    void Update () {
    }

    public Texture2D FogTexture {
        get {
            return fogTexture;
        }
    }

    public void init(int mapWidth, int mapHeight) {
        // One extra row and column so each cell has all four corners.
        int width = mapWidth + 1;
        int height = mapHeight + 1;

        // setup fog
        if (fogOfWarPlane != null) {
            // Calling init again replaces the old plane and texture.
            GameObject.Destroy(fogOfWarPlane);
        }

        fogOfWarPlane = GameObject.Instantiate(warFogPrefab);

        Destroy(fogTexture);
        fogTexture = new Texture2D(width, height);
        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                fogTexture.SetPixel(x, y, unvisitedColor);
            }
        }

        // Point filtering keeps texels hard-edged instead of blended.
        fogTexture.filterMode = FilterMode.Point;

        var scaleX = width * World.TileSize;
        var scaleZ = height * World.TileSize;
        fogOfWarPlane.transform.localScale = new Vector3(scaleX, 1, scaleZ);
        fogOfWarPlane.transform.position = new Vector3(scaleX / 2 - World.TileSize, scaleZ / 2 - 0.16f, 0);
        fogOfWarPlane.GetComponent<Renderer>().material.SetTexture("_MainTex", fogTexture);
        fogOfWarPlane.GetComponent<Renderer>().material.color = Color.white;

        if (isEnabled) {
            Utils.setSortingLayerFor3DObject(fogOfWarPlane, "fog");
        } else {
            Utils.setSortingLayerFor3DObject(fogOfWarPlane, "underground");
        }

        // Apply uploads the SetPixel writes; without it the plane shows nothing new.
        fogTexture.Apply();
    }

    /// <summary>
    /// Turns texels showing visibleColor into visitedColor and all others, mapped ones too, into
    /// unvisitedColor; it does not call Apply.
    /// </summary>
    private void fadeExploredCells()
    {
        for (int x = 0; x < fogTexture.width; x++) {
            for (int y = 0; y < fogTexture.height; y++) {
                if (fogTexture.GetPixel(x, y).Equals(visibleColor)) {
                    fogTexture.SetPixel(x, y, visitedColor);
                } else {
                    fogTexture.SetPixel(x, y, unvisitedColor);
                }
            }
        }
    }

    public void updateVisibility(bool[] visible, List<LevelCell> map) {
        var width = fogTexture.width;
        var height = fogTexture.height;
        // Border texels are skipped and keep their earlier color, unvisited after init.
        for (var y = 1; y < height-1; y++) {
            // Cells are stored row-major with stride width-1 (the map width); i becomes that
            // stride times y plus x, so with map width 10 texel (1, 1) checks cells 11, 1, 10 and
            // 0.
            int i = (width-1) * y;
            for (var x = 1; x < width - 1; x++) {
                i += 1;
                Color color = unvisitedColor;
                // A state applies only if all four cells share it.
                if (visible[i] && visible[i-(width-1)] && visible[i-1] && visible[i-(width-1)-1]) {
                    color = visibleColor;
                } else if (
                    map[i].visited && 
                    map[i-(width-1)].visited && 
                    map[i-1].visited && 
                    map[i-(width-1)-1].visited
                ){
                    color = visitedColor;
                } else if (
                    map[i].mapped && 
                    map[i-(width-1)].mapped && 
                    map[i-1].mapped && 
                    map[i-(width-1)-1].mapped
                ) {
                    color = mappedColor;
                }
                fogTexture.SetPixel(x, y, color);
            }
        }
        fogTexture.Apply();
    }
}
