using UnityEngine;
using TMPro;

// The intro's team title on Panel-IntroGraphics: PanelController2.IntroTeamPanel shows the offence's or the defence's
// name of the active game, in its uniform colour, and hides it.
public class UIMenuController_IntroGraphics : MonoBehaviour
{
	public TextMeshProUGUI teamTitleLabel;

	public void ShowTeamTitle(bool isOffense)
	{
		GT_Game game = SceneScript_Base.Instance.ActiveGame;
		GT_Team team = new GT_Team(isOffense ? GameplayFileManagement.GetOffensiveTeam(game) : GameplayFileManagement.GetDefensiveTeam(game));

		//Uniform color, keeping the label's alpha
		Color uniformColor = GT_Colors.GTGetUniformColor(team.UniformColor);
		teamTitleLabel.color = new Color(uniformColor.r, uniformColor.g, uniformColor.b, teamTitleLabel.color.a);
		teamTitleLabel.text = team.TeamName;
		teamTitleLabel.gameObject.SetActive(true);
	}

	public void HideTeamTitle()
	{
		teamTitleLabel.gameObject.SetActive(false);
	}
}
