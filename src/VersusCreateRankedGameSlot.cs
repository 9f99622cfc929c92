/*
 * Slot for a new ranked game: it sets a localized title and forwards its selection to
 * VersusMainMenu.OnNewRankedGameSelected, finding the menu in Awake.
 */
using UnityEngine;

	public class VersusCreateRankedGameSlot : MonoBehaviour
	{
		private VersusMainMenu	_rootMenuObject;
		public UILabel			RankedSlotsLabel;
		public UILabel			TitleLabel;

		private void Awake()
		{
			_rootMenuObject = FindObjectOfType<VersusMainMenu>();

			TitleLabel.text = Localization.instance.Get("id_versus_new_ranked_game");
		}
		
		private void OnNewGameSelected()
		{
			_rootMenuObject.OnNewRankedGameSelected();
		}
	}
