/*
 * Holds one ledger row's three text labels and writes preformatted strings into them.
 */
using TMPro;
using UnityEngine;

public class LedgerRow : MonoBehaviour
{
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI expenseTxt;
    public TextMeshProUGUI incomeTxt;
       
    public void SetLedgerValues(string name, string expense, string income)
    {
        nameTxt.text = name;
        expenseTxt.text = expense;
        incomeTxt.text = income;
    }
}
