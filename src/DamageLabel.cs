/*
 * Styles a floating number for damage, gold, heal or magic hits and hides it half a second later.
 * The caller sets Type, Status and the flags before calling Setting. DeActive then clears the
 * flags so the next use starts plain.
 */
using System.Collections;
using UnityEngine;


public class DamageLabel : MonoBehaviour {

    public Animator anim;
    public GameObject Critical;
    public GameObject Gold;
    public UILabel text;

    public int Type;
    public float Status;
    public bool bCritical;
    public bool bGold;
	public bool bHeal;
    public bool bMagicDamage;    
    
    public void Start()
    {
        anim = gameObject.GetComponent<Animator>();
    }    

    public void Setting()
    {
        Critical.SetActive(bCritical);
        Gold.SetActive(bGold);

        // Type 1 mirrors the label on both axes through negative scale; other Type values keep
        // whatever scale it already had.
        if (Type == 0)
        {
            transform.localScale = new Vector3(1, 1, 1);

        }
        else if (Type == 1)
        {
            transform.localScale = new Vector3(-1, -1, 1);
        }

        // Branches are checked in order, so a critical non-magic hit takes the gold-gradient style
        // even when bGold or bHeal is also set.
        if (bCritical == true && bMagicDamage == false)
        {
            text.text = Status.ToString();
            text.color = new Color(1, 0.7647059f, 0, 1f);
            text.applyGradient = true;
            text.gradientBottom = new Color(1,0.3921569f,0,1f);
            
            if (Type == 0)
            {                 
                transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                
            }
            else if (Type == 1)
            {
                transform.localScale = new Vector3(-1.5f, -1.5f, 1.5f);
            }
        }
        else if (bGold == true)
        {
            // Gold and heal amounts get a plus sign; gold also grows and moves one unit up.
            text.text = "+" + Status ;
            text.color = new Color(1, 0.9019608f, 0, 1);
            text.applyGradient = false;
            transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            transform.position = new Vector3(transform.position.x, transform.position.y + 1.0f, transform.position.z);
        }
		else if(bHeal == true)
		{
			text.text = "+" + Status ;
			text.color = new Color(0, 1, 0.1960784f, 1);
			text.applyGradient = false;
		}
        else if (bMagicDamage == true && bCritical == false)
        {
            text.text = Status.ToString();
            text.color = new Color(0.627451f, 0.2745098f, 1, 1);
            text.applyGradient = false;
            transform.position = new Vector3(transform.position.x, transform.position.y + 1.0f, transform.position.z);
        }
        else if (bMagicDamage == true && bCritical == true)
        {
            // Magic criticals get the magic colour and upward shift plus the larger critical
            // scale.
            text.text = Status.ToString();
            text.color = new Color(0.627451f, 0.2745098f, 1, 1);
            text.applyGradient = false;
            transform.position = new Vector3(transform.position.x, transform.position.y + 1.0f, transform.position.z);

            if (Type == 0)
            {
                transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            }
            else if (Type == 1)
            {
                transform.localScale = new Vector3(-1.5f, -1.5f, 1.5f);
            }
           
        }
        else
        {
            // Plain damage, with no flag set, is shown in red at the Type scale.
            text.text = Status.ToString();
            text.color = new Color(1, 0, 0, 1);
            text.applyGradient = false; 
        }

        StartCoroutine(DeActive());
    }

    private IEnumerator DeActive()
    {
        // Runs once per Setting call. Flags are cleared before hiding so a reused label doesn't
        // keep the last style.
        yield return new WaitForSeconds(0.5f);
        bCritical = false;
        bGold = false;
		bHeal = false;
        bMagicDamage = false;
        gameObject.SetActive(false);
    }

}
