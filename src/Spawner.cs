/*
 * Spawns waves of enemies inside this object's collider and switches between a wave and a
 * between-wave screen. StartWave pushes buff values to the player, spawns a random number of
 * enemies tracked in spawnList and counts the wave. checkLeft prunes destroyed enemies, may pay
 * some money, and once at most one entry is left calls spawnGambling, which stops play and shows
 * inBetweenScreen. StartWave is public and reverses those settings to begin the next wave.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public GameObject melee;
    public GameObject ranged;
    public GameObject bomber;
    float count ;
    int spevialCount;
    /// <summary>
    /// These values are copied out, to the player at each StartWave and to each enemy when it
    /// spawns, so changes only reach later waves or spawns.
    /// </summary>
    public int pDmgBuff = 1;
    public float pSpeedBuff = 1;
    public float pCDTBuff = 1;
    public float eSpeedDebuff = 1;
    public float eCDTDebuff = 1;
    
    Collider2D spawnArea;
    public LayerMask mask;
    int waveCount;
    public GameObject inBetweenScreen;
    public GameObject slotA;
    PlayerController player;
    public List<GameObject> spawnList = new List<GameObject>();
    // Start is called before the first frame update
    void Start()
    {
        spawnArea = GetComponent<Collider2D>();
        player = FindObjectOfType<PlayerController>().GetComponent<PlayerController>();
        StartWave();
    }

    public  void StartWave()
    {
        player.isPlaying = true;
        player.pSpeedBuff = pSpeedBuff;
        player.pDmgBuff = pDmgBuff;
        player.pCDTBuff = pCDTBuff;
        slotA.SetActive(true);
        inBetweenScreen.SetActive(false);
        // The lower bound rises with waveCount: wave 0 gives 10 to 20, and wave 5 gives 15 to 20.
        // Because count is a float, the loop spawns its ceiling, e.g. 12.3 gives 13 enemies.
        count = Random.Range(10*( 1 + waveCount*0.1f),20);
        for (int i = 0; i < count; i++)
        {
            SpawnEnemy(spawnArea);
        }
        waveCount++;
    }
    private void SpawnEnemy(Collider2D Area)
    {
        //create enemy 
        int rng = Random.Range(0, 10);
        GameObject enemy;
        // rng is 0 to 9, so 0-4 gives melee (50%), 5-6 ranged (20%) and 7-9 bomber (30%).
        if (rng <= 4)
        {
            enemy = Instantiate(melee,GetPos(Area), Quaternion.identity);
            enemy.GetComponent<Enemy_Themplate>().eSpeedDebuff = eSpeedDebuff;
            enemy.GetComponent<Enemy_Themplate>().eCDTDebuff = eCDTDebuff;
        }
        else if (rng <= 6)
        {
            enemy = Instantiate(ranged, GetPos(Area), Quaternion.identity);
            enemy.GetComponent<Range>().eSpeedDebuff = eSpeedDebuff;
            enemy.GetComponent<Range>().eCDTDebuff = eCDTDebuff;
        }
        else
        {
            enemy = Instantiate(bomber, GetPos(Area), Quaternion.identity);
            enemy.GetComponent<Bomb>().eSpeedDebuff = eSpeedDebuff;
            enemy.GetComponent<Bomb>().eCDTDebuff = eCDTDebuff;

        }
        spawnList.Add(enemy);
    }
    //checks the positioning on where the enemy can spawn
    Vector2 GetPos(Collider2D Area)
    {
        Vector2 vector = new Vector2();
        
        bool isRandomSuccess = false;
        // Makes up to 200 tries for a point with no mask collider within radius 8. If every try
        // fails, the enemy spawns at the origin.
        for (int i = 0; !isRandomSuccess && i < 200; i++)
        {
            vector = GetRandomPos(Area);
            Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(vector, 8, mask);
            if (collider2Ds.Length == 0)
            {
                isRandomSuccess = true;
                break;
            }
        }
        if (isRandomSuccess)
        {
            return vector;
        }
        else
            return Vector2.zero;
        
    }
    Vector2 GetRandomPos(Collider2D collider)
    {
        // Samples the collider's axis-aligned bounding box, not its exact shape.
        Bounds bound = collider.bounds;
        Vector2 min = new Vector2(bound.min.x, bound.min.y);
        Vector2 max = new Vector2(bound.max.x, bound.max.y);
        return new Vector2(Random.Range(min.x, max.x), Random.Range(min.y, max.y));
    }
    public void checkLeft()
    { 
        //adding money and checks how many enemy left
        if (Random.Range(0,6) >= 4)
        {
            FindFirstObjectByType<Score>().AddMoney(Random.Range(1,3));
        }
        // Walking backwards keeps RemoveAt from skipping entries. Destroyed objects compare equal
        // to null in Unity.
        for (int i = spawnList.Count - 1; i >= 0; i--)
        {
            if (spawnList[i] == null)
            {
                spawnList.RemoveAt(i);
            }
        }
        if (spawnList.Count <= 1)
        {
            spawnGambling();
        }
    }
    //spawn the slot machine
    private void spawnGambling()
    {
        player.isPlaying = false;
        slotA.SetActive(false);
        inBetweenScreen.SetActive(true);
    }
}
