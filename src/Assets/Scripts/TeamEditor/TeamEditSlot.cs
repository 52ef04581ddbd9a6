/*
 * Shows one team in the team editor list. PopulateTeamSlot stores the career ID, team ID and
 * level. It then builds a GT_Team to show the team's name, loads that team's uniform to color the
 * helmet, and clears the highlight. A tap sends the career ID, not the team ID, upward to ancestor
 * objects.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TeamEditSlot : MonoBehaviour
{
    public TextMeshProUGUI teamName;
    public TextMeshProUGUI levelValue;

    public Helmet2 helmet;

    public Image frameHighlight;

    int _careerID;
    int _teamID;
    int _level;

    bool _started;

    public int CareerID { get { return _careerID; } }
    public int TeamID { get { return _teamID; } }

    private void Start() {
        StartOrEnable();
    }

    private void OnEnable() {
        if (_started) {
            StartOrEnable();
        }
    }

    void StartOrEnable() {
        _started = true;
    }

    public void PopulateTeamSlot(int careerID, int teamID, int levelVal) {
        _careerID = careerID;
        _teamID = teamID;
        _level = levelVal;
        // The display is refreshed straight away, so the slot must be populated again to reflect
        // any later change to the team.
        UpdateSlot();
    }

    void UpdateSlot() {
        GT_Team selectedTeam = new GT_Team(_teamID);
        teamName.text = selectedTeam.TeamName;
        levelValue.text = _level.ToString();
        GT_Uniform uniformData = GT_Uniform.LoadUniform(selectedTeam.Uniform);
        helmet.SetHelmetColorsFromUniform(uniformData);        
        SetButtonHighlight(false);
    }

    public void TeamSlotSelected() {
        // SendMessageUpwards calls TeamEditSlotSelected by name on this object and each of its
        // parents.
        gameObject.SendMessageUpwards("TeamEditSlotSelected", _careerID);
    }

    public void SetButtonHighlight(bool isHighlighted) {
        // Unhighlighted frames are white at about 39% alpha; highlighted frames use
        // GT_Colors.GoldDarker.
        Color frameColor = new Color(1f, 1f, 1f, 0.391f);
        if (isHighlighted) {
            frameColor = GT_Colors.GoldDarker;
        }
        frameHighlight.color = frameColor;
    }


}
