/*
 * Holds the sprites, colours, prices and sounds of one visual theme as serializable fields filled
 * in the Unity inspector, so other code reads its look from whichever Theme is in use. Block looks
 * are reached through three lookups that turn a BlockColor into an entry of blockColors,
 * blockSprites or childBlockSprites. Values A to E map to indices 0 to 4, so each of those arrays
 * needs at least five entries, and any value without a case throws ArgumentOutOfRangeException.
 */
using UnityEngine;
using datas;


[System.Serializable]
public class Theme
{
    public ThemeType type;
    /// <summary>
    /// Two prices: coinCost as a whole number of coins, and moneyCost kept as text rather than a
    /// number.
    /// </summary>
    public int coinCost;
    public string moneyCost;

    //Game Background
    public Sprite bgBottom;
    public Sprite gameBackground;
    public Color bgParticleStartColor;
    public Color bgParticleEndColor;

    //Placeholder for Banner Ad
    public Color placeholderBannerBgColor;
    public Sprite placeholderBannerSprite;

    //Block
    public Color[] blockColors;
    /// <summary>
    /// blockColors above and this array are read at indices 0 to 4 by the lookups below, and
    /// childBlockSprites follows the same order.
    /// </summary>
    public Sprite[] blockSprites;
    public Sprite[] childBlockSprites;
    public Sprite spawnArea;

    //Grid
    public Sprite flashChip;
    public Sprite gridSprite;
    public Sprite gridHighlightSprite;

    //Coin
    public Sprite coinSmall;
    public Sprite coinMedium;
    public Sprite coinBig;

	//Popup
	public Sprite popupBgBot;
	public Sprite popupBgTop;
	public Color popupBgColor;

    //Buttons
    public Sprite switchTheme;
    public Sprite twitter;
	public Sprite facebook;
	public Sprite closePopup; 
	public Sprite musicOn; 
	public Sprite musicOff;
    public Sprite soundOn;
    public Sprite soundOff;
    public Sprite tutorial;
    public Sprite contact;
    public Sprite restore;
	public Color versionText; 

    //Main Menu
    public Sprite mainMenuBackground; 
    public Sprite logo; 
    public Sprite logo_m1; 
    public Sprite logo_m2; 
    public Sprite logo_i1; 
    public Sprite logo_i2;
    public Sprite logo_n1; 
    public Sprite logo_n2;
    public Sprite logo_end_1;
    public Sprite logo_end_2;
    public Sprite logo_end_3;
    public Sprite logo_end_4;
    public Sprite play; 
    public Sprite options; 
    public Sprite rate; 
    public Sprite removeAdsIcon;
    public Sprite changeThemeIcon; 
    public Sprite watchVideo; 
    public Sprite weekly; 
    public Sprite allTime; 
    public Sprite info; 

    public Sprite leaderboardBackground; 
    public Sprite leaderboardTabBg; 
    public Sprite leaderboardPlayer; 
    public Sprite leaderboardFriend; 
    public Color friendNameText; 
    public Color friendScoreText; 
    public Color defaultHighscoreText; 
    public Color playerNameText; 
    public Color playerScoreText; 
    public Color facebookConnectColor; 

    public Sprite home; 
    public Sprite pause; 
    public Color gameScoreColor; 
    public Color comboScoreColor;
    public Sprite comboGlow; 

    //Game over
    public Sprite restart; 
    public Sprite share;
    public Sprite scoreIcon; 
    public Sprite endScreenReplay; 
    public Sprite endScreenHome;
    public Color scoreColor; 
    public Color highScoreColor;
    public Color highScoreIconColor;
    public Color comboTextColor;
    public Color shareBgColor;


    //Themes
    public Sprite themeSelectedIcon;
    public Sprite themeNotSelectedIcon;
    public Sprite themeIcon;
    public Sprite themeViewBackground;
    public Sprite themeButtonBackground;
    public Color themeSelectionOrTextColor;
    public Color notEnoughCoinsColor;
    public Sprite buyNowSprite;

    //Remove ads
    public Color removeAdsTitleColor;
    public Color removeAdsDescriptionColor;
    public Color removeAdCostColor;
    public Color coinTextColor;

    public float startBoostTimeDelay;
    public float startBoostPitchValue;

    public Color ribbonColor;
    public Color tutorialTextColor;

    /// <summary>
    /// Clip set for this theme, so effects and music can differ between themes.
    /// </summary>
    public SoundArchive sounds;

    /// <summary>
    /// For BlockColor.C the switch returns blockColors[2]; an array shorter than five entries
    /// throws IndexOutOfRangeException for the higher cases.
    /// </summary>
    public Color GetBlockColor(BlockColor blockColor){
        
        switch(blockColor){
        
            case BlockColor.A:
                return blockColors[0];
                
            case BlockColor.B:
                return blockColors[1];
                
            case BlockColor.C:
                return blockColors[2];
                
            case BlockColor.D:
                return blockColors[3];
                
            case BlockColor.E:
                return blockColors[4];

            case BlockColor.NONE:
            // NONE has no array entry and yields white at 5% opacity, so it needs no colour in the
            // theme.
            return new Color(1, 1, 1, 0.05f);
                            
        }
        
        // Reached only for values other than A to E and NONE, such as a number cast to BlockColor.
        throw new System.ArgumentOutOfRangeException("blockColor");
        
    }

    /// <summary>
    /// Unlike GetBlockColor there is no NONE case, so asking for the sprite of NONE throws.
    /// </summary>
    public Sprite GetBlockSprite(BlockColor blockColor){
        
        switch(blockColor){
        
            case BlockColor.A:
                return blockSprites[0];
                
            case BlockColor.B:
                return blockSprites[1];
                
            case BlockColor.C:
                return blockSprites[2];
                
            case BlockColor.D:
                return blockSprites[3];
                
            case BlockColor.E:
                return blockSprites[4];
                            
        }
        
        throw new System.ArgumentOutOfRangeException("blockColor");
        
    }

    /// <summary>
    /// Same mapping as GetBlockSprite, into childBlockSprites; NONE throws here too.
    /// </summary>
    public Sprite GetChildBlockSprite(BlockColor blockColor){
        
        switch(blockColor){
        
            case BlockColor.A:
                return childBlockSprites[0];
                
            case BlockColor.B:
                return childBlockSprites[1];
                
            case BlockColor.C:
                return childBlockSprites[2];
                
            case BlockColor.D:
                return childBlockSprites[3];
                
            case BlockColor.E:
                return childBlockSprites[4];
                            
        }
        
        throw new System.ArgumentOutOfRangeException("blockColor");
        
    }
}
