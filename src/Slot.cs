using System.Collections.Generic;
using UnityEngine;

//one reel of the slot machine
public class Slot
{
    //pay factor of each of the seven sprites, in the same order
    public static float[] payFactor = { 0, 0, 1, 0, 1, 1, 2 };
    private SpriteRenderer reel;
    private List<Sprite> sprites;

    public Slot(SpriteRenderer reel, List<Sprite> sprites)
    {
        this.reel = reel;
        this.sprites = sprites;
    }

    //stops the reel on a random sprite and returns its pay
    public float Gamble(int set)
    {
        int rng = Random.Range(0, 7);
        reel.sprite = sprites[rng];
        return set * payFactor[rng];
    }
}
