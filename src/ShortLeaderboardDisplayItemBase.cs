using System;
using UnityEngine;

public abstract class ShortLeaderboardDisplayItemBase : MonoBehaviour
{
	//----------
	// Properties
	//----------
	public UILabel Name;
	public UISprite Background;
	public UILabel Rank;
	public UILabel Completion;
	public WebImageDisplay Image;
	public GameObject Highlight;
	public GameObject PictureContainer;
	public GameObject Mark;

	/// <summary>
	/// Display the score of the specified slot.
	/// </summary>
	public abstract void DisplayScore(LeaderboardPlayerSlot slot);

	//----------
	// Properties
	//----------
	public int MaxNamePixelWidth
	{
		// Width limit used to truncate names; 0 when no Name label is set.
		get { return Name != null ? Name.lineWidth : 0; }
	}
	
	public virtual void OnDestroy()
	{
		Background = null;
		Name = null;
		Background = null;
		Rank = null;
		Completion = null;
		Image = null;
		Highlight = null;
		PictureContainer = null;
	}
	
	public virtual void DisplayPlayerInProgress(int numToComplete)
	{
		// The localized text takes the number of holes as its {0} argument.
		Completion.text = String.Format(Localization.instance.Get("id_leaderboard_complete_x"), numToComplete);
		Rank.text = "-";
		Completion.gameObject.SetActive(true);
	}
	
	public virtual void DisplayPlayerNotStarted()
	{
		Rank.text = "-";
	}
	
	public virtual string GetName()
	{
		return Name != null ? Name.text : String.Empty;
	}
	
	/// <summary>
	/// Display all information
	/// </summary>
	public virtual void DisplayPlayerCompleted(LeaderboardPlayerSlot slot)
	{
		DisplayRank(slot);
		DisplayScore(slot);
	}

	/// <summary>
	/// Display the rank of the specified slot.
	/// </summary>
	public virtual void DisplayRank(LeaderboardPlayerSlot slot)
	{
		// A slot with an invalid rank, such as the offline slot's rank 0, shows "-".
		if (slot.IsRankValid())
		{
			Rank.text = slot.rank.ToString();
		}
		else
		{
			Rank.text = "-";
		}
	}

	/// <summary>
	/// Display the avatar in parameter
	/// Can display a default one if no avatar is specified
	/// </summary>
	public virtual void DisplayerPlayerAvatar(LeaderboardPlayerSlot slot)
	{
		// Without an avatar url the whole picture container is hidden.
		if (!String.IsNullOrEmpty(slot.avatarURI))
		{
			PictureContainer.gameObject.SetActive(true);
			Image.LoadImageFromUrl(null, slot.avatarURI);
		}
		else
		{
			PictureContainer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Display the slot as highlighted or not.
	/// </summary>
	public virtual void DisplayPlayerHighlighted(bool selected)
	{
		if (selected)
		{
			Background.spriteName = "Content_Slelect_Lead";
			Highlight.SetActive(true);
		}
		else
		{
			Background.spriteName = "Content_Part_Lead";
			Highlight.SetActive(false);
		}
	}

	/// <summary>
	/// Display the name of the player, with a maximum character of MaxNameChar
	/// if specified
	/// </summary>
	public virtual void DisplayPlayerName(LeaderboardPlayerSlot slot)
	{
		Name.text = StringUtils.GetTruncatedString(MaxNamePixelWidth, Name, slot.name);
	}

	/// <summary>
	/// Display the slot as appended or not appended
	/// </summary>
	public virtual void DisplayMark(LeaderboardPlayerSlot slot)
	{
		// Mark is optional on prefabs; without it appended slots look the same as the others.
		if (Mark == null)
		{
			return;
		}

		if (slot.appended)
		{
			// Display mark instead of rank
			Mark.SetActive(true);
			// The rank label is hidden here and shown again for non-appended slots.
			Rank.gameObject.SetActive(false);
		}
		else
		{
			Mark.SetActive(false);
			Rank.gameObject.SetActive(true);
		}
	}

	public void ToggleHightlight(bool on)
	{
		Highlight.SetActive(on); 
	}
}
