using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public bool isPlaying;
    //buffs the spawner hands on at each wave start
    public int pDmgBuff = 1;
    public float pSpeedBuff = 1;
    public float pCDTBuff = 1;
    //five bullet entries, the slot machine's enemy debuff adds to them
    public List<int> bulletList = new List<int> { 0, 0, 0, 0, 0 };
}
