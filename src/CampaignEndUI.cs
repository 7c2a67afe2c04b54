/*
 * Shows a battle summary panel with the occupied-area count, turns and victory points, and lights
 * rank toggles from the given rank. Rank 0 sets all three toggles to UnRank, and each rank from 1
 * to 3 sets that many to Rank starting from the first, so rank 2 sets Rank1 and Rank2. Any other
 * rank leaves the toggles as they were.
 */
using UnityEngine;

public class CampaignEndUI : MonoBehaviour {

    public UIButton okBtn;

    public exSpriteFont OccupyNum;
    public exSpriteFont TurnNum;
    public exSpriteFont VictoryPoint;
    public exSpriteFont VictoryText;
    public exSpriteFont VPName;

    public exSpriteFont OkText;

    public UIStateToggleBtn Rank1;
    public UIStateToggleBtn Rank2;
    public UIStateToggleBtn Rank3;

    public void Popup(int occupy, int turn, int point, int rank, string text)
    {
        GetComponent<UIPanel>().BringIn();

        // Counts get an x prefix, so 5 shows as x5.
        OccupyNum.text = "x" + occupy.ToString();
        TurnNum.text = "x" + turn.ToString();
        VictoryPoint.text = point.ToString();
        VictoryText.text = text;
        VPName.text = StringTable.VictoryPointName;

        if (rank == 0)
        {
            Rank1.SetToggleState("UnRank");
            Rank2.SetToggleState("UnRank");
            Rank3.SetToggleState("UnRank");
        }
        else if (rank == 1)
        {
            Rank1.SetToggleState("Rank");
            Rank2.SetToggleState("UnRank");
            Rank3.SetToggleState("UnRank");
        }
        else if (rank == 2)
        {
            Rank1.SetToggleState("Rank");
            Rank2.SetToggleState("Rank");
            Rank3.SetToggleState("UnRank");
        }
        else if (rank == 3)
        {
            Rank1.SetToggleState("Rank");
            Rank2.SetToggleState("Rank");
            Rank3.SetToggleState("Rank");
        }

        okBtn.SetInputDelegate(DefaultDelegate);
        OkText.text = StringTable.buttonok;
    }

    /// <summary>
    /// Closes the panel on release only, by deactivating it; nothing is recorded.
    /// </summary>
    void DefaultDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
            return;

        Debug.LogWarning("Click DefaultDelegate");

		this.gameObject.SetActiveRecursively( false );
    }
}
