/*
 * Stores an item's name, price, stats, description and image name in public fields; the
 * constructor copies its ten arguments into them one to one, with crit held as a float.
 */
using UnityEngine;

public class Items : MonoBehaviour
{
    public string itemName;

    public int Price;

    public int Attack;

    public int Defence;

    public float Speed;

    public int HP;

    public float Crit;

    public float Cooldown;

    public string Description;

    public string ImageName;

    public Items(string name, int price, int attack, int def, float speed, int hp, float crit, float cooldown, string descript, string image)
    {
        itemName = name;
        Price = price;
        Attack = attack;
        Defence = def;
        Speed = speed;
        HP = hp;
        Crit = crit;
        Cooldown = cooldown;
        Description = descript;
        ImageName = image;
    }
}
