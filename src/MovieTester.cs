/*
 * Debug screen that lists every Level and LevelStage pair as a grid of IMGUI buttons and starts
 * the chosen stage in Movie mode. Start builds the label arrays by casting indices to the enums.
 * OnGUI records a click in fields, and Update performs the load.
 */
using UnityEngine;

public class MovieTester : MonoBehaviour 
{
    /// <summary>
    /// These counts must match the enums; an index with no enum member is shown as a number.
    /// </summary>
    protected const int LevelCount = 10;
    protected const int StageCount = 6;

    protected string[] levelNames;
    protected string[] levelStages;
    protected bool loadLevelSignal = false;
    protected Level level;
    protected LevelStage stage;
    void Start()
    {
        levelNames = new string[LevelCount];
        for(int i = 0; i < LevelCount; i++)
        {
            levelNames[i] = ((Level)i).ToString(); 
        }

        levelStages = new string[StageCount];
        for(int i = 0; i < StageCount; i++)
        {
            levelStages[i] = ((LevelStage)i).ToString();
        }
    }

    private Vector3 vecStartView;

    void OnGUI()
    {
        // The scroll position is kept in a field so the grid keeps its offset between GUI calls.
        vecStartView = GUILayout.BeginScrollView(vecStartView);

        GUILayout.BeginHorizontal();
        for(int i = 0; i < levelNames.Length; i++)
        {
            GUILayout.BeginVertical();
            GUILayout.Label(levelNames[i]);
            for(int l = 0; l < levelStages.Length; l++)
            {
                if(GUILayout.Button(levelStages[l], GUILayout.Width(120f), GUILayout.Height(50f)))
                {
                    loadLevelSignal = true;
                    level = (Level)i;
                    stage = (LevelStage)l;
                }
            }
            GUILayout.EndVertical();
        }
        
        GUILayout.EndHorizontal();
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// The load runs here rather than in OnGUI, which Unity may call several times per frame. The
    /// flag is cleared first, so one click loads once.
    /// </summary>
    void Update()
    {
        if(loadLevelSignal)
        {
            loadLevelSignal = false;
            ProgressManager.Instance.LoadNextStageParams(level, stage, GameMode.Movie);
        }
    }
}
