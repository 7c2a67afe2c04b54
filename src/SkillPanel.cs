/*
 * Holds the four skill buttons and shows or hides the panel, moving the banner ad along with it.
 * For a unit owned by the current player, ShowSkillPanel offers shield, on-board (except for
 * bombers) and again, and disables nuclear. For another player's unit it offers only nuclear.
 */
using UnityEngine;


public class SkillPanel : MonoBehaviour
{
    public SkillNuclear skill_nuclear;
    public SkillShield skill_shield;
    public SkillOnBoard skill_onBoard;
    public SkillAgain skill_again;
    // Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void ShowSkillPanel(UnitBase unit)
    {
        GetComponent<UIPanel>().BringIn();
        GoogleInApp.SetBannerAdsPos(true);

        // Ownership decides which skills apply. Buttons passed true still stay disabled when they
        // have no uses left.
        if (unit.UnitGeneral.player == PlayerManager.GetIt().GetCurrentPlayer())
        {
            skill_nuclear.UseSkillEnable(false);
            skill_shield.UseSkillEnable(true);

            if (unit.GetGeneralUnit().typeid == Unit.TypeID.EM_BOMBER)
            {
                skill_onBoard.UseSkillEnable(false);
            }
            else
            {
                skill_onBoard.UseSkillEnable(true);
            }
                
            skill_again.UseSkillEnable(true);
        }
        else
        {
            skill_nuclear.UseSkillEnable(true);
            skill_shield.UseSkillEnable(false);
            skill_onBoard.UseSkillEnable(false);
            skill_again.UseSkillEnable(false);
        }

    }

    /// <summary>
    /// Dismisses the panel and returns the banner ad to its other position.
    /// </summary>
    public void HideSkillPanel()
    {
        GetComponent<UIPanel>().Dismiss();
        GoogleInApp.SetBannerAdsPos(false);
    }
}
