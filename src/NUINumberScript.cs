using UnityEngine;

/// <summary>
/// Shows a digit string: a score, a count of coins or records.
/// </summary>
public class NUINumberScript : MonoBehaviour
{
	[SerializeField]
	private string number_ = "0";

	public string number
	{
		get { return number_; }
		set { number_ = value; }
	}
}
