/*
 * Plays or stops one audio event chosen by m_soundType. The event can be a 2D sound, a sound at a
 * tile, a sound at or on an actor, music or ambience. Tiles are looked up in the level manager's
 * current tile map, and actors come from the entity manager, which fetches or creates them from
 * their data. The action never waits for playback and finishes in the same call, whatever the
 * branch did.
 */
using UnityEngine;

public class ManageAudioAction : SingleChoiceAction
{
    /// <summary>
    /// Selects which branch of RunAction runs; StopMusic and StopAmbience do not read m_soundKey.
    /// </summary>
    public enum EActionSoundType
    {
        Sound2D,
        GridPositionSound3D,
        OnEntityStatikSound,
        OnEntityFollowSound,
        PlayMusic,
        StopMusic,
        StopSoundTransform,
		PlayAmbience,
		StopAmbience,
		StopSound
    }

    [SerializeField]
    private EActionSoundType m_soundType;
    [SerializeField]
    private string m_soundKey;
    [SerializeField]
    private bool m_looping;
    [SerializeField]
    [Range(0,1)]
    private float m_volume = 1f;

    [SerializeField]
    private Vector2 m_gridPosition;

    [SerializeField]
    private ActorData m_actorToFollow;
    [SerializeField]
    private int m_musicCrossfadeDuration = 2;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        switch (m_soundType)
        {
            case EActionSoundType.Sound2D:
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(m_soundKey);
                break;
            case EActionSoundType.GridPositionSound3D:
                Tile tileFromGridPos = MonoSingleton<LevelManager>.Instance.CurrentTileMap.TileFromGridPoint(new Vector2Int((int)m_gridPosition.x, (int)m_gridPosition.y));
                // When the lookup gives no tile, no sound plays and the action still finishes.
                if (tileFromGridPos != null) MonoSingleton<AudioEventManager>.Instance.PlayPositionSoundEvent(m_soundKey, tileFromGridPos.WorldPosition);
                break;
            case EActionSoundType.OnEntityStatikSound:
                // The actor cases need both actor data and a spawned grid object, and do nothing
                // without either. The static sound gets a copied position, so it stays where the
                // actor stood when it started.
                if (m_actorToFollow)
                {
                    Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_actorToFollow);
                    if (actor.GridBehaviourInstance)
                    {
                        MonoSingleton<AudioEventManager>.Instance.PlayPositionSoundEvent(m_soundKey, actor.GridBehaviourInstance.transform.position);
                    }
                }
                break;
            case EActionSoundType.OnEntityFollowSound:
                if (m_actorToFollow)
                {
                    Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_actorToFollow);
                    if (actor.GridBehaviourInstance)
                    {
                        // Unlike the static case, the transform itself is handed over rather than
                        // a copied position.
                        MonoSingleton<AudioEventManager>.Instance.PlayTransformSoundEvent(m_soundKey, actor.GridBehaviourInstance.transform);
                    }
                }
                break;
            case EActionSoundType.PlayMusic:
                MonoSingleton<AudioEventManager>.Instance.PlayMusicEvent(m_soundKey);
                break;
            case EActionSoundType.StopMusic:
                MonoSingleton<AudioEventManager>.Instance.StopAllMusic();
                break;
            case EActionSoundType.StopSoundTransform:
                if (m_actorToFollow)
                {
                    Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_actorToFollow);
                    if (actor.GridBehaviourInstance)
                    {
                        MonoSingleton<AudioEventManager>.Instance.StopTransformSoundEvent(m_soundKey, actor.GridBehaviourInstance.transform);
                    }
                }

                break;
			case EActionSoundType.PlayAmbience:
				MonoSingleton<AudioEventManager>.Instance.PlayAmbienceEvent(m_soundKey);
				break;
			case EActionSoundType.StopAmbience:
                MonoSingleton<AudioEventManager>.Instance.StopAllAmbience();
                break;
			case EActionSoundType.StopSound:
                MonoSingleton<AudioEventManager>.Instance.StopSoundEvent(m_soundKey);
                break;
            default:
                break;
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
