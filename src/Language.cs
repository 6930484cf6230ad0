using UnityEngine;

public class Language : MonoBehaviour
{
    public UILabel[] Strings;

    // Use this for initialization
    void Start()
    {
        Setting();
    }

    public void Setting()
    {

    }
}
