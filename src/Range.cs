//ranged enemy
public class Range : Enemy_Themplate
{
}
