using Spine.Unity;
using UnityEngine;

/// <summary>
/// Carga e controla as cutscenes que aparecen en cada escena
/// (dependiendo del nivel concreto en el que estemos)
/// Las cutscenes seran cargadas por el que inicie el juego y en cada escena que tengamos podremos mostrar sus cutscenes la corresondiente
/// ( hay una cutscene pra cada escena)
/// Cargan o mostran a lo suyo cos elementos e as animacions das cutscenes correspondentes a esa escena           
/// </summary>
public class CinematicsManager : MonoSingleton<CinematicsManager>
{
    private Cinematic m_currentCinematic;

    #region Properties
    public Cinematic CurrentCinematic
    {
        get { return m_currentCinematic; }
    }
    #endregion

    #region Public Methods

    protected override void Init()
    {
        base.Init();

        // Only when the camera manager already exists, so the load order of managers decides
        // whether the camera is activated here.
        if (MonoSingleton<CameraManager>.Instance != null)
        {
            MonoSingleton<CameraManager>.Instance.Initialize();
        }
    }

    /// <summary>
    /// Shows the current cinematic with its elements and animations
    /// </summary>
    /// <param name="cinematicData"> 
    /// Information about the chinematic to show
    /// </param>
    public void ShowCinematic(CinematicData cinematicData)
    {
        if (cinematicData.m_cinematicPrefab)
        {
            // Only one cutscene is tracked, so a previous one still shown is removed first.
            HideCurrentCinematic();
            m_currentCinematic = Instantiate(cinematicData.m_cinematicPrefab);

            if (m_currentCinematic)
            {
                m_currentCinematic.Initialize(transform);
            }
        }
    }

    /// <summary>
    /// Hides current cinematic on screen (if any)
    /// </summary>
    public void HideCurrentCinematic()
    {
        if (m_currentCinematic)
        {
            // The reference is not cleared, but Unity's overloaded bool check treats the destroyed
            // object as false after the frame.
            Destroy(m_currentCinematic.gameObject);
        }
    }

    /// <summary>
    /// Raises current cinematic trigger (Logic for triggers of the whole cinematic should be set in cinematic instance)
    /// </summary>
    /// <param name="trigger"> Name of the trigger as per UI animator </param>
    public void SetCinematicTrigger(string trigger) //Llamar desde la CinematicScene o el state engine
    {
        if (m_currentCinematic)
        {
            m_currentCinematic.SetCinematicTrigger(trigger);
        }
    }

    /// <summary>
    /// Raises a trigger to be notified inside a cinematic, for a specific elelement (examples: start activating, finish effects, etc)
    /// </summary>
    /// <param name="elementData"> The element where we want to set its trigger </param>
    /// <param name="trigger"> New name for the trigger</param>
    public void SetCinematicElementTrigger(CinematicElementData elementData, string trigger) //Llamar desde la cinematica por time line
    {
        if (m_currentCinematic)
        {
            m_currentCinematic.SetElementTrigger(elementData, trigger);
        }
    }

    /// <summary>
    /// Raises a trigger to be notified inside a cinematic, for a specific elelement (examples: start activating, finish effects, etc)
    /// </summary>
    /// <param name="elementDataIdentifier"> Name of the identifier of the element where we want to raise its trigger </param>
    /// <param name="trigger"> New name for the trigger</param>
    public void SetCinematicElementTrigger(string elementDataIdentifier, string trigger) //Llamar desde la cinematica por time line
    {
        if (m_currentCinematic)
        {
            m_currentCinematic.SetElementTrigger(elementDataIdentifier, trigger);
        }
    }
    #endregion
}
