/*
 * Shows the account cash balance with thousands separators. It is set instantly on enable and when
 * the current career's balance changes. When the account balance changes, it counts from the last
 * shown value to the new balance.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class AccountDisplay2 : MessengerEnabledBehavior
{
	public TextMeshProUGUI balanceDisplayLabel2;

    private int currentCashDisplayed;

    private void Start()
    {

    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Both branches show the balance instantly, with no animation.
        if (!Application.loadedLevelName.Equals(Settings.MainMenu))
        {
            UpdateCashDisplay(false);
        }
        else
        {
            UpdateCashDisplay(false);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    private void Update()
    {
        if(Input.GetKeyDown("h"))
        {
            // The H key plays the count-up from the balance to the balance plus 1000 without
            // changing it; the final snap then shows the real balance.
            StartCoroutine(animateCash(AccountController.Instance.Cash, AccountController.Instance.Cash + 1000, 0));
        }
    }

    void UpdateCashDisplay(bool animateDisplay)
    {
        if (animateDisplay)
        {
            StartCoroutine(animateCash(currentCashDisplayed, AccountController.Instance.Cash ,0f));
        }
        else
        {
            currentCashDisplayed = AccountController.Instance.Cash;
            balanceDisplayLabel2.text = string.Format("{0:n0}", currentCashDisplayed);
        }
        
    }

    void UpdateCashDisplayWithDelay(float delay)
    {
        StartCoroutine(animateCash(currentCashDisplayed, AccountController.Instance.Cash, delay));
    }
	
	IEnumerator animateCash(float oldAmount, float newAmount, float delay)
	{

        yield return new WaitForSeconds(delay);
        float currentCashValue = oldAmount;
		float animateValue = 0f;
		float speed = .5f;
		// At speed 0.5 the lerp takes about two seconds; counting from 1000 to 2000, one second in
		// shows 1,500.
		while(animateValue < 1)
		{

			animateValue += Time.deltaTime * speed;
			currentCashValue = Mathf.Lerp(oldAmount, newAmount, animateValue);
            balanceDisplayLabel2.text = string.Format("{0:n0}", currentCashValue);

			yield return null;
		}

        // Ends on the live balance, which also updates currentCashDisplayed for the next
        // animation.
        currentCashDisplayed = AccountController.Instance.Cash;
        balanceDisplayLabel2.text = string.Format("{0:n0}", currentCashDisplayed);
		yield return null;
	}

    protected override IEnumerator AccountBalanceChanged()
    {
        yield return base.AccountBalanceChanged();
        UpdateCashDisplay(true);
    }

    protected override IEnumerator CareerBalanceChanged(int career)
    {
        yield return null;
        if (Career.Instance.CareerID == career)
        {
            UpdateCashDisplay(false);
        }
    }
}
