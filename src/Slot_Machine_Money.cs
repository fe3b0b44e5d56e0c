/*
 * Runs a three-reel slot machine. The player picks a stake with Q, E and F, and a right mouse
 * press takes it from the Score and starts a coroutine that stops one reel per second. While a
 * reel's spinTrue flag is set, FixedUpdate shows random sprites on it, and each stop stores that
 * reel's Gamble result in returnAmount. After the third stop, Payday adjusts the returns from the
 * sprites on the reels and pays them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Slot_Machine_Money : MonoBehaviour
{
    private int rng;
    public TextMeshProUGUI moneyText; 
    private int setAmount;
    private Score score;
    [SerializeField] private GameObject mainCamera;
    [SerializeField] private AudioListener audioListener;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip gambleSound,winSound,snapSound;
    public List<SpriteRenderer> slotsSprite = new List<SpriteRenderer>();
    public List<Sprite> sprites = new List<Sprite>();
    /// <summary>
    /// One flag per reel, index-aligned with slotsSprite. Start adds three entries, which Update
    /// and FixedUpdate index into.
    /// </summary>
    private List<bool> spinTrue = new List<bool>();
    /// <summary>
    /// Per-reel payout from Slot.Gamble, filled by SlotSpin and then rewritten by Payday before it
    /// is paid.
    /// </summary>
    private List<float> returnAmount = new List<float>();
    

    // Start is called before the first frame update
    void Start()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        audioListener = mainCamera.GetComponent<AudioListener>();
        audioSource = GetComponent<AudioSource>();
        score = FindObjectOfType<Score>().GetComponent<Score>();
        for (int i = 0; i < 3; i++)
        {
            returnAmount.Add(0);
            spinTrue.Add(false);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        //clamp min and max for money input
        if (Input.GetKeyDown(KeyCode.Q) && setAmount > 1 && !spinTrue[spinTrue.Count - 1])
        {
            setAmount--;
            moneyText.text = "Money set: " + setAmount.ToString();
        }
        else if (Input.GetKeyDown(KeyCode.E) && setAmount < score.money && !spinTrue[spinTrue.Count - 1])
        {
            setAmount++;
            moneyText.text = "Money set: " + setAmount.ToString();
        }
        //click F to set all money into it
        else if (Input.GetKeyDown(KeyCode.F) && !spinTrue[spinTrue.Count - 1])
        {
            setAmount = score.money;
            moneyText.text = "Money set: " + setAmount.ToString();
        }
        //click the right button to use the slot machine
        else if (Input.GetMouseButton(1) && !spinTrue[spinTrue.Count - 1])
        {
            ButtonPressed();
        }
    }

    
    //Button for the slot machine
    public void ButtonPressed()
    {
        //only enough money to execute
        if (setAmount <= score.money && setAmount > 0)
        {
            for (int x = 0; x < slotsSprite.Count; x++)
            {
                slotsSprite[x].sprite = null;
            }
            for (int i = 0;i< spinTrue.Count;i++)
            {
                spinTrue[i] = true;
            }
            // The stake is taken up front. Because of the reset below, the next round starts from
            // 0 and needs E or F.
            score.AddMoney(-setAmount);
            StartCoroutine(SlotSpin(setAmount));
            setAmount = 0;
            moneyText.text = "Money set: " + setAmount.ToString();
        }
    }
    //Results of the gambling
    private void Payday()
    {
        //3 same slots in a row
        if (slotsSprite[0].sprite == slotsSprite[1].sprite && slotsSprite[1].sprite == slotsSprite[2].sprite)
        {
            for (int x = 0; x < returnAmount.Count; x++)
            {
                returnAmount[x] = returnAmount[x] * 2;
            }
            score.money++;
        }
        //taxes
        for (int x = 0; x < slotsSprite.Count; x++)
        {
            if (slotsSprite[x].sprite == sprites[0])
            {
                for (int y = 0; y < returnAmount.Count; y++)
                {
                    returnAmount[y] = 0;
                }
                break;
            }
        }
        //enemy debuff
        for (int x = 0; x < slotsSprite.Count; x++)
        {
            if (slotsSprite[x].sprite == sprites[3])
            {
                for (int i = 0; i < returnAmount.Count; i++)
                {
                    // Runs once per returnAmount entry, so three times. Each pass adds 3 to 9 to a
                    // random bulletList slot from 0 to 4.
                    FindFirstObjectByType<PlayerController>().GetComponent<PlayerController>().bulletList[Random.Range(0, 5)] += Random.Range(3, 10);
                }
                break;
            }
        }
        //add money
        for (int x = 0; x < returnAmount.Count; x++)
        {
            score.AddMoney(returnAmount[x]);
        }
    }

    IEnumerator SlotSpin( int set)
    {
        audioSource.clip = snapSound;

        Slot moneySlot1 = new Slot(slotsSprite[0],sprites);
        Slot moneySlot2 = new Slot(slotsSprite[1], sprites);
        Slot moneySlot3 = new Slot(slotsSprite[2], sprites);
        // Each reel stops one second after the previous one. Clearing its flag stops FixedUpdate
        // from changing its sprite, so Payday reads what is left on the reel.
        yield return new WaitForSeconds(1);
        spinTrue[0] = false;
        audioSource.Play();
        returnAmount[0] =  moneySlot1.Gamble(set);
        yield return new WaitForSeconds(1);
        spinTrue[1] = false;
        audioSource.Play();
        returnAmount[1] = moneySlot2.Gamble(set);
        yield return new WaitForSeconds(1);
        spinTrue[2] = false;
        audioSource.Play();
        returnAmount[2] = moneySlot3.Gamble(set);
        Payday();
    }

    void FixedUpdate()
    {
        for (int x = 0; x < spinTrue.Count ; x++)
        {
            if (spinTrue[x])
            {
                // Integer Random.Range excludes the max, so this picks from sprites 0 to 6, and
                // sprites needs at least seven entries.
                slotsSprite[x].sprite = sprites[Random.Range(0, 7)];
            }
        }
    }
}
