using UnityEngine;

//base of every enemy, the spawner sets its debuffs
public class Enemy_Themplate : MonoBehaviour
{
    public float eSpeedDebuff = 1;
    public float eCDTDebuff = 1;
}
