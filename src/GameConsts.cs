using UnityEngine;

/// <summary>
/// Shared constants. Const values are copied into each caller at compile time.
/// </summary>
public class GameConsts
{
  /// <summary>
  /// Time between interstitials, in the same unit as the code that reads it.
  /// </summary>
  public const float InterstitialShowTime = 240f;

  public const string Description1 = "Space, final frontier step into a cockpit of different flying ships and try to survive as long as possible avoiding obstacles. Collect money and upgrade your ships.";
  public const string Description2 = "Raum, letzte Grenze sollte in Cockpit verschiedener fliegenden Schiffe und versuchen, so lange wie m glich zu vermeiden Hindernisse zu berleben. Sammeln Sie Geld und aktualisieren Sie Ihre Schiffe.";
  public const string Description3 = "El espacio, la ltima frontera paso en una cabina de diferentes naves voladoras y tratar de sobrevivir el mayor tiempo posible evitando los obst culos. Recoger dinero y mejorar sus naves.";

	/// <summary>
	/// Short string keys. Renaming one leaves any value stored under the old key unreachable.
	/// </summary>
	public class Data
	{
		public const string ADFREE = "af";
    public const string GameServicesLoggedOut = "gslo";
  }

  public class IAP
  {
    /// <summary>
    /// Coin amounts for each pack size. XL gives 50 times the coins of S (50000 vs 1000).
    /// </summary>
    public const int COINS_S = 1000;
    public const int COINS_M = 5000;
    public const int COINS_L = 15000;
    public const int COINS_XL = 50000;
  }



  /// <summary>
  /// These identifiers are passed as strings, so spelling and case must match wherever they are
  /// looked up.
  /// </summary>
  public class Achievements
  {
    public const string ShipMaster = "ShipMaster";
    public const string WorldMaster = "WorldMaster";
    public const string World1Master = "World1Master";
    public const string World2Master = "World2Master";
    public const string World3Master = "World3Master";
    public const string World4Master = "World4Master";
  }

  /// <summary>
  /// One board per ship and world pair: 3 ships by 4 worlds gives 12 ids.
  /// </summary>
  public class LeaderBoards
  {
    public const string Ship1World1 = "Ship1World1";
    public const string Ship1World2 = "Ship1World2";
    public const string Ship1World3 = "Ship1World3";
    public const string Ship1World4 = "Ship1World4";
    
    public const string Ship2World1 = "Ship2World1";
    public const string Ship2World2 = "Ship2World2";
    public const string Ship2World3 = "Ship2World3";
    public const string Ship2World4 = "Ship2World4";
    
    public const string Ship3World1 = "Ship3World1";
    public const string Ship3World2 = "Ship3World2";
    public const string Ship3World3 = "Ship3World3";
    public const string Ship3World4 = "Ship3World4";
  }
  
  public class Ads
  {
    /// <summary>
    /// These are getters, not consts, so a different value can be returned without changing
    /// callers.
    /// </summary>
    public static string AdMobInterstitial
    {
      get
      {
        return "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
      }
    }
    
    public static string AdMobId
    {
      get
      {
        return "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";
      }
    }
    
    /// <summary>
    /// Branches on these const flags are decided at compile time.
    /// </summary>
    public const bool UseChartboost = false;
    public const bool UseAdMob = false;

    public const float AmazonAdsRefresh = 60f;
    public const string AmazonAdsAppKey = "";
    
    public const int MinScreenHeight = 320;
  }
  
  public class Level
  {
    /// <summary>
    /// This is a public static mutable array. Writing an element changes it for every later reader.
    /// </summary>
    public static int[] data = new int[]
    {
      -6, -39, -24
      , -33, -28, 62
      , 33, -24, -39
      , -7, 10 ,5 
      , 72, 5, -9
      , -40, -53, 3
      , -57, -35, -49
      , 49, -46, -46
      , -36, -47, 47
      , -38, -45, -35
      , -55, 33, -20
      , 41, -26, -45
      , -32, -4, -37
      , -38, -51, 49
      , -42, -37, 71
      , -43, -5, 11
      , -16, -32, -13
      , -23, 10, -32
      , 73, 8, -7
      , -55, 2, -22
      , -21, 24, -42
      , 10, -57, -26
      , -11, 66, 15
      , -11, -34, 52
      , -73, -71, -48
      , 22, -41, -36
      , 88, -13, -34
      , -17, -2, 12
      , -15, 16, 36
      , 10, -10, 56
      , -60, -4, -27
      , -5, 45, -14
      , -5, 39, -9
      , -24, -13, -7
      , 3, 17, -28
      , 9, 68, -9
      , -31, 5, -23
      , -49, -54, -30
      , -6, 85, -12
      , 20, -49, -29
      , -7, -25, -57
      , -20, -63, 74
      , 23, 31, -24
      , -31, -22, 2
      , -29, -28, 66
      , -37, -8, -43
      , 10, 0, 44
      , -22, -53, -32
      , 70, -70, 2
      , -18, -17, -28
      , -44, -4, 70
      , -12, -46, -44
      , -33, 81, -5
      , -51, -55, 4
      , -68, 2, 17
      , -24, -18, -24
      , 56, 43, -43
      , -4, -62, -23
      , -67, -23, 35
      , -3, 7, -44
      , -59, -55, 13
      , 68, -50, -64
      , -42, -41, -32
      , -51, 56, -53
      , -6, 39, 4
      , -9, -49, -17
      , 5, 14, -31
      , 65, -70, -27
      , -61, -33, 19
      , -49, 16, 7
      , 7, -28, -61
      , 13, 8, 41
      , 7, -51, -24
      , -27, -49, 10
      , 8, -46, 15
      , -30, 49, 28
      , 8, -23, -6
      , 7, -3, -44
      , 16, 4, -2
      , -16, 89, 0
      , 0, 4, 6
      , -67, 3, -34
      , -36, -29, 66
      , 57, -45, -60
      , 34, -59, -8
      , 4, 13, -13
      , 23, -62, -27
      , -3, 24, -37
      , 24, -26, -37
      , 4, -16, -1
      , 45, -10, 1
      , 88, -12, 1
      , -9, -57, 19
      , -7, -35, 1
      , -2, 17, 26
      , -1, -42, 2
      , -54, -60, -37
      , -50, -31, -7
      , 17, 54, -32
      , -30, 53, -8
      , -46, -30, -38
      , -50, -33, -14
      , -1, 44, 65
      , -5, -16, -3
      , -66, -34, 8
      , -23, 90, 27
      , -62, 4, 58
      , 42, -12, 9
      , 18, 49, -47
      , -62, 6, 53
      , -18, -7, -26
      , -1, 18, -10
      , 11, -29, -3
      , -25, -32, -11
      , -2, 48, -28
      , -57, -24, 16
      , 0, -38, -62
      , 19, 87, 32
      , -18, 8, -17
      , -3, 0, 4
      , 27, 44, -22
      , 73, 6, 1
      , 4, 14, -51
      , -53, 11, 3
      , 21, -60, -45
      , 78, -42, -9
      , 1, 9, -31
      , 74, -24, -30
      , -25, -29, -43
      , -33, -49, -16
      , 33, -46
    };
  }
}
