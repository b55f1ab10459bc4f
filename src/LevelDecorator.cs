/*
 * Static decoration entry points whose bodies are empty, so calling them does nothing.
 */
using UnityEngine;

public class LevelDecorator : MonoBehaviour {

    public static void decorateFloor0(World world)
    {
    }

    public static void decorate1()
    {
        
    }
    public static void decorateDefaultFloor(World world, Level level)
    {
        
    }
}
