using UnityEngine;

public class Score : MonoBehaviour
{
    public int money;

    //adds or takes money, pays come in as floats
    public void AddMoney(float amount)
    {
        money += (int)amount;
    }
}
