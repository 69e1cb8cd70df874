/*
 * Start hides gameCenterIcon.
 */
using UnityEngine;

public class PlayGamesSelector : MonoBehaviour
{
	private void Start()
	{
		this.gameCenterIcon.SetActive(false);
	}

	private void Update()
	{
	}

	[SerializeField]
	private GameObject gameCenterIcon;
}
