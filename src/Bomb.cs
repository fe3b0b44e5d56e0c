//bomber enemy
public class Bomb : Enemy_Themplate
{
}
