/*
 * Holds the DJ list scene's setting values and range constants, plus an in-memory list of DJ
 * entries. Entries are appended with AddDJInfo, emptied with RemoveAllDJInfo and read back by
 * position through the Get methods. An index therefore refers to the order of adds since the last
 * clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class DJListSceneDataHandler : Singleton<DJListSceneDataHandler>
{
	public readonly AppReference.eSceneType type = AppReference.eSceneType.DJList;

	/// <summary>
	/// BGM volume is stored as a float from 0.0 to 1.0, with a display maximum of 100 and text
	/// labels for the two ends.
	/// </summary>
	public const float settingBGMVolumeMin = 0.0f;
	public const float settingBGMVolumeMax = 1.0f;
	public const uint settingBGMVolumeDisplayValueMax = 100;
	public const string settingBGMVolumeDisplayMin = "Mute";
	public const string settingBGMVolumeDisplayMax = "Max";

	public const float settingSoundVolumeMin = 0.0f;
	public const float settingSoundVolumeMax = 1.0f;
	public const uint settingSoundVolumeDisplayValueMax = 100;
	public const string settingSoundVolumeDisplayMin = "Mute";
	public const string settingSoundVolumeDisplayMax = "Max";

	/// <summary>
	/// The note synchro offset ranges from -1.0 to 1.0 and defaults to 0.0, which
	/// settingNoteSynchro starts at.
	/// </summary>
	public const float	settingNoteSynchroDefault = 0.0f;
	public const float	settingNoteSynchroMin = -1.0f;
	public const float	settingNoteSynchroMax = 1.0f;

	/// <summary>
	/// Both effect toggles default to on, and the fields below start from these values.
	/// </summary>
	public const bool	settingUseVoiceEffectDefault = true;
	public const bool	settingUseBGEffectDefault = true;

    public float settingNoteSynchro = DJListSceneDataHandler.settingNoteSynchroDefault;
    public AppReference.eVibrateSetting settingVibrateValue;
    public int BGMInstanceID = 0;
	public bool settingUseVoiceEffect = DJListSceneDataHandler.settingUseVoiceEffectDefault;
	public bool settingUseBGEffect = DJListSceneDataHandler.settingUseBGEffectDefault;

	/// <summary>
	/// One row of DJ list data: a price, three difficulty integers, a category, an ID and two
	/// sprite names. The constructor copies each argument into its field.
	/// </summary>
	protected class DJInfo
	{
		public int price = 0;
		public int easy = 0;
		public int normal = 0;
		public int hard = 0;
		public string djCategory = string.Empty;
		public string djID = string.Empty;
		public string djIconSpriteName = string.Empty;
		public string listFrameSpriteName = string.Empty;

		public DJInfo(string _djCategory, string _djID, string _djIconSpriteName, string _listFrameSpriteName, int _price, int _easy, int _normal, int _hard)
		{
			this.djCategory = _djCategory;
			this.djID = _djID;
			this.djIconSpriteName = _djIconSpriteName;
			this.listFrameSpriteName = _listFrameSpriteName;
			this.price = _price;
			this.easy = _easy;
			this.normal = _normal;
			this.hard = _hard;
		}
	};

	public readonly string dataHeaderDJListFileName = "DJList";
	/// <summary>
	/// These header strings start empty, and nothing in this class assigns them.
	/// </summary>
	public string dataHeaderDJCategory = string.Empty;
	public string dataHeaderDJID = string.Empty;
	public string dataHeaderDJIconActive = string.Empty;
	public string dataHeaderDJInconDeactive = string.Empty;
	public string dataHeaderListFrameSpriteName = string.Empty;
	public string dataHeaderDJPrice = string.Empty;
	public string dataHeaderDJEasy = string.Empty;
	public string dataHeaderDJNormal = string.Empty;
	public string dataHeaderDJHard = string.Empty;

	public readonly string dataHeaderShopListFileName = "ShopListInfo";
	public string dataHeaderShopGoodsID = string.Empty;
	public string dataHeaderShopSpriteNameNormal = string.Empty;
	public string dataHeaderShopSpriteNamePressed = string.Empty;

	/// <summary>
	/// The list keeps insertion order, which is the index every getter uses.
	/// </summary>
	private List<DJInfo> listDJInfo = new List<DJInfo>();

	/// <summary>
	/// No duplicate check is made, so adding the same ID twice yields two entries.
	/// </summary>
	public void AddDJInfo(string _djCategory, string _djID, string _djIconSpriteName, string _listFrameSpriteName, int _price, int _easy, int _normal, int _hard)
	{
		this.listDJInfo.Add(new DJInfo(_djCategory, _djID, _djIconSpriteName, _listFrameSpriteName, _price, _easy, _normal, _hard));
	}

	/// <summary>
	/// After clearing, every getter returns an empty string for any index.
	/// </summary>
	public void RemoveAllDJInfo()
	{
		this.listDJInfo.Clear();
	}

	/// <summary>
	/// Returns an empty string when the list is empty or the index is at or past Count. For
	/// example, with three entries, index 3 gives "" and index 2 gives the third entry's category.
	/// </summary>
	public string GetDJCategory(int _index)
	{
		if (0 >= this.listDJInfo.Count)
		{
			return string.Empty;
		}

		if (this.listDJInfo.Count <= _index)
		{
			return string.Empty;
		}

		return this.listDJInfo[_index].djCategory;
	}

	/// <summary>
	/// Uses the same bounds rules as GetDJCategory.
	/// </summary>
	public string GetDJID(int _index)
	{
		if (0 >= this.listDJInfo.Count)
		{
			return string.Empty;
		}

		if (this.listDJInfo.Count <= _index)
		{
			return string.Empty;
		}

		return this.listDJInfo[_index].djID;
	}

	/// <summary>
	/// Uses the same bounds rules, returning the icon sprite name.
	/// </summary>
	public string GetDJIconSpriteName(int _index)
	{
		if (0 >= this.listDJInfo.Count)
		{
			return string.Empty;
		}

		if (this.listDJInfo.Count <= _index)
		{
			return string.Empty;
		}

		return this.listDJInfo[_index].djIconSpriteName;
	}

	/// <summary>
	/// Uses the same bounds rules, returning the list frame sprite name.
	/// </summary>
	public string GetListFrameSpriteName(int _index)
	{
		if (0 >= this.listDJInfo.Count)
		{
			return string.Empty;
		}

		if (this.listDJInfo.Count <= _index)
		{
			return string.Empty;
		}

		return this.listDJInfo[_index].listFrameSpriteName;
	}
}
