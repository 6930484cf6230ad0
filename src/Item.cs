/*
 * Plain data record for one item: its combat stats, price, tier, sprite name, two recipe indices
 * and a passive flag.
 */
using UnityEngine;

public class Item
{
    public string baseName; //이름
    public int index; //index
    public int attack; //공격
    public int defence; //방어
    public int HP; //체력
    public float speed;
    public int crit; //크리
    public float cool; //쿨감
    public int price;
    public float lifesteal; //흡혈
    public int tier;
    public string imageName;
    public int recipe_1;
    public int recipe_2;
    public bool passive;

}
