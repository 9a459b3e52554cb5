/*
 * Shows one talent as a clickable button whose look follows the run's talent state. Unreachable
 * talents get a dark normal colour and a hidden label, while reachable ones get a white button
 * with a text colour that marks activation. It refreshes at Start and whenever GameRunData reports
 * an activation change for this talent, and clicks open the detail panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TalentButton : MonoBehaviour
{
    public Talent talent;

    [SerializeField] Color activatedTextColor;
    [SerializeField] Color toBeActivatedTextColor;
    [SerializeField] Color buttonCanNotReachColor;

    UI ui;
    Button button;
    GameRunData gameRunData;
    Text buttonText;
    /// <summary>
    /// Passed to the detail panel on click; it stays false until SetCanEdit is called.
    /// </summary>
    bool canEdit;

    void Awake()
    {
        ui = GetComponentInParent<UI>();
        button = GetComponent<Button>();
        buttonText = GetComponentInChildren<Text>();
        gameRunData = GameRunData.Instance;
    }

    // Use this for initialization
    void Start()
    {
        buttonText.text = talent.talentName;
        button.onClick.AddListener(OnShowDetail);
        this.UpdateReachableState();
    }

    void OnEnable()
    {
        // Awake runs before OnEnable, so gameRunData is already set here; OnDisable removes the
        // handler so a disabled button stops reacting.
        gameRunData.OnTalentActivationChanged += this.TalentActivationChanged;
    }

    void OnDisable()
    {
        gameRunData.OnTalentActivationChanged -= this.TalentActivationChanged;
    }

    void TalentActivationChanged(Talent t)
    {
        // Changes to other talents are ignored.
        if (this.talent == t)
        {
            this.UpdateReachableState();
        }
    }

    public void SetCanEdit(bool can)
    {
        canEdit = can;
    }

    public void PlayActivateAnim()
    {
        RectTransform rect = GetComponent<RectTransform>();
        var seq = DOTween.Sequence();
        // Shakes the scale for 0.5 seconds with strength 2 and vibrato 30.
        seq.Append(rect.DOShakeScale(0.5f, 2f, 30));
    }

    void OnShowDetail()
    {
        // Reachability is checked again at click time instead of being cached.
        ui.showTalentDetailPanel(gameRunData, this, gameRunData.CanReach(talent), canEdit);
    }

    void UpdateReachableState()
    {
        if (!gameRunData.CanReach(talent))
        {
            this.BlackOut();
        }
        else
        {
            this.Lighten(gameRunData.IsTalentActivated(talent));
        }
    }

    void BlackOut()
    {
        Debug.Log("Black Out:" + talent);
        // Button.colors is a struct copy, so it must be changed and assigned back.
        var colors = button.colors;
        colors.normalColor = buttonCanNotReachColor;
        button.colors = colors;
        buttonText.gameObject.SetActive(false);
    }

    void Lighten(bool isActivated)
    {
        Debug.Log("Lighten:" + talent);
        var colors = button.colors;
        colors.normalColor = Color.white;
        button.colors = colors;
        buttonText.gameObject.SetActive(true);

        if (isActivated)
        {
            buttonText.color = activatedTextColor;
        }
        else
        {
            buttonText.color = toBeActivatedTextColor;
        }
    }
}
