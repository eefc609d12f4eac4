/*
 * Holds a puzzle element to give as a stage reward, a type saying whether it comes before a stage
 * starts or after it ends, and an in-memory done flag.
 */
using UnityEngine;

[System.Serializable]
public class StageAchievement : MonoBehaviour 
{
    /// <summary>
    /// This suffix is never read.
    /// </summary>
    private string ppAdd = "_achieved";

    public enum Type
    {
        BeforeStageStarts,
        AfterStageFinished
    }

    [SerializeField]
    PuzzleElementSetup elementToGift;

    /// <summary>
    /// Set only by SaveAchievementDone and read by Fired. Unity does not serialize this private
    /// field, so it starts false on every load.
    /// </summary>
    private bool finished = false;

    [SerializeField]
    Type aType;

    public PuzzleElementSetup ElementToGift
    {
        get
        {
            return elementToGift;
        }
    }
    public PuzzleElementSetup.ElementShape ShapeToGift
    {
        get
        {
            return elementToGift.shape;
        }
        set
        {
            elementToGift.shape = value;
        }
    }

    public Type AType
    {
        get
        {
            return aType;
        }
        set
        {
            aType = value;
        }
    }

    public bool Fired()
    {
        return finished;
    }

    public void Firing()
    {
        Debug.Log("Achieving: " + ShapeToGift.ToString());
    }

    public void SaveAchievementDone()
    {
        finished = true;
    }

    public void SetElementToGift (PuzzleElementSetup setup)
    {
        elementToGift = setup;
    }
}
