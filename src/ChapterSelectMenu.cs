/*
 * Chapter list menu that shows the diamond balance, sets each level button's lock state and
 * animates the buttons in; it also forwards focus events to the multiplayer link and handles
 * diamond purchases. Purchases go through OnBuyByIndex: on Android it calls a native Java Pay
 * method, and elsewhere it credits the pack immediately through OnPaySucc. LevelButtons is indexed
 * by (int)Level, so its order must follow the Level enum.
 */
using UnityEngine;

public class ChapterSelectMenu : Menu {
    
    public GameObject movieSelectMenu;
    /// <summary>
    /// Must be ordered by Level enum value, because the Simulate methods index it with (int)level.
    /// </summary>
    public ChapterButton[] LevelButtons;
    
    public GameObject MallContent;
    public GameObject LevelContent;
    public GameObject TxtDiamond;
    
    public BaseButton movieSelectButton;

    public void SimulateLevelClick(Level level)
    {
        LevelButtons[(int)level].SimClick();
    }
    
    public void SimulateLevelFocusOn(Level level)
    {
        LevelButtons[(int)level].SimFocusOn();
    }
    
    public void SimulateLevelFocusOff(Level level)
    {
        LevelButtons[(int)level].SimFocusOff();
    }


    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // The movie menu is not offered in multiplayer.
        movieSelectButton.gameObject.SetActive(!ProgressManager.Instance.IsMultiplayer);
        TxtDiamond.GetComponent<SpriteText>().Text = ProgressManager.Instance.GetGameDiamond().ToString();
        for (int i = 0; i < LevelButtons.Length; i++) {
            // In multiplayer the lock state is left as it is; only single player reads unlock
            // progress.
            if (ProgressManager.Instance.IsMultiplayer) {
            } else {
                LevelButtons[i].Unlocked = ProgressManager.Instance.IsSceneEnabled(LevelButtons[i].Level);
            }
            LevelButtons[i].transform.localScale = Vector3.one;
            // Staggered at 0.05 s steps starting at 0.05 s.
            Show(LevelButtons[i].gameObject, (i + 1) * 0.05f);
        }
        if (!ProgressManager.Instance.IsMultiplayer) {
            movieSelectButton.transform.localScale = Vector3.one;
            // A delay of Length * 0.05 equals the delay of the last level button, so both appear
            // together.
            Show(movieSelectButton.gameObject, LevelButtons.Length * 0.05f);
        }
    }
    
    /// <summary>
    /// Assumes the source is a ChapterButton; any other button would make the cast yield null.
    /// </summary>
    void ChapterSelectMenu_FocusOff (BaseButton source)
    {
        Multiplayer.Instance.SendFocusOff((source as ChapterButton).Level);
    }

    void ChapterSelectMenu_FocusOn (BaseButton source)
    {
        Multiplayer.Instance.SendFocusOn((source as ChapterButton).Level);
    }

    public void OnMovieSelectButton()
    {
        base.gameObject.SetActive(false);
        movieSelectMenu.SetActive(true);
    }
    
    public void OnMallButton()
    {        
        return;
    }
    
    public void OnLevelButton()
    {
        return;
    }
    
    public void OnMallBuyButton1()
    {
        OnBuyByIndex(1);
    }
    
    public void OnMallBuyButton2()
    {
        OnBuyByIndex(2);
    }
    
    public void OnMallBuyButton3()
    {
        OnBuyByIndex(3);
    }
    
    public void OnMallBuyButton4()
    {
        OnBuyByIndex(4);
    }
    
    public void OnMallBuyButton5()
    {
        OnBuyByIndex(5);
    }
    
    public void OnMallBuyButton6()
    {
        OnBuyByIndex(6);
    }
    
    public void OnMallBuyButton7()
    {
        OnBuyByIndex(7);
    }
    
    public void OnMallBuyButton8()
    {
        OnBuyByIndex(8);
    }
    
    public void OnMallBuyButton9()
    {
        OnBuyByIndex(9);
    }
    
    public void OnMallBuyButton10()
    {
        OnBuyByIndex(10);
    }
    
    /// <summary>
    /// index_ is the pack number, 1 to 10. On Android it is zero-padded to three characters before
    /// the native call (1 becomes "001", 10 becomes "010"). On other platforms the purchase is
    /// treated as successful at once.
    /// </summary>
    public void OnBuyByIndex(int index_)
    {
        Debug.Log("Paycode:"+index_);
        if (Application.platform == RuntimePlatform.Android)
		{
      		using (AndroidJavaClass jc = new AndroidJavaClass("com.draledex.xbdmx2dygl.egame.UnityPlayerNativeActivity"))
        	{      		
                if(index_<10)
                {
                        jc.CallStatic("Pay", "00"+index_);
                }else
                {
                        jc.CallStatic("Pay", "0"+index_);
                }
       		}                
 		}else
        {
        		OnPaySucc(index_.ToString());
        }
    }
    
    
    /// <summary>
    /// payCode is parsed as a 1-based index into the pack table: "1" gives 1 diamond and "10" gives
    /// 500. Codes outside 1 to 10 throw, and so does non-numeric text. The diamond label is
    /// refreshed afterwards.
    /// </summary>
    public void OnPaySucc(string payCode)
    {
        Debug.Log("OnPaySucc"+payCode);
        int[] diamonds=new int[]{1,11,24,50,80,110,150,200,300,500};
        ProgressManager.Instance.SaveGameDiamond(diamonds[int.Parse(payCode)-1], false);
        TxtDiamond.GetComponent<SpriteText>().Text = ProgressManager.Instance.GetGameDiamond().ToString();
    }
    
    protected override void GoBack(BaseButton btn)
    {
        if (ProgressManager.Instance.IsMultiplayer) {
        } else {
            base.GoBack(btn);
        }
    }
}
