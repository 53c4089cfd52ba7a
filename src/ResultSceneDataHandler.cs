using UnityEngine;

/// <summary>
/// What the stage hands to the result scene, and the choice that a retry plays again.
/// </summary>
public class ResultSceneDataHandler : Singleton<ResultSceneDataHandler>
{
	public readonly AppReference.eSceneType type = AppReference.eSceneType.Result;

	// For BGM
	public int bgmInstanceID = 0;

	// ShopListInfo data header
	public readonly string dataHeaderShopListFileName = "ShopListInfo";
	public string dataHeaderShopGoodsID = string.Empty;
	public string dataHeaderShopSpriteNameNormal = string.Empty;
	public string dataHeaderShopSpriteNamePressed = string.Empty;

	// Play result
	public int totalScore = 0;
	public int combo = 0;
	public int currentCoin = 0;
	public int resultCoin = 0;
	public int excellent = 0;
	public int great = 0;
	public int good = 0;
	public int miss = 0;
	public AppReference.eResultGrade grade = AppReference.eResultGrade.E;

	// Retry
	public string priceCode = string.Empty;
	public int selectedIndex = 0;
	public int selectedPattern = 0;
	public bool isRandomPattern = false;
	public AppReference.eMusicDiffculty selectedDifficulty = AppReference.eMusicDiffculty.easy;
}
