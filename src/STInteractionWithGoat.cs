/*
 * Lets the player open a panel by pressing a key near this object, and closes it again on Escape
 * or when the player walks away. Start hides the panel, looks up the tagged player once and builds
 * a small pool of effect objects. Update then branches on isInteractingSt: while it is false,
 * Update waits for the key and checks the distance, and while it is true, it watches for Escape
 * and the distance. Each opening plays a sound and shows a pooled effect at the player's position
 * for three seconds, unless the panel's own audio is still playing.
 */
using System.Collections;
using UnityEngine;

public class STInteractionWithGoat : MonoBehaviour
{
    public KeyCode interactionStKey = KeyCode.C;
    public GameObject stpatrickPanelManager;
    public bool isInteractingSt = false;
    /// <summary>
    /// Opening needs a distance of at most 10, while closing happens only above 10, so at exactly
    /// 10 units the panel can open and is not closed.
    /// </summary>
    private float cancelInteractionDistance = 10f;
    private const float interactionDistance = 10f;
    public GameObject interactionEffectPrefab; // 효과 프리팹
    private GameObject player;
    private Transform playerTransform; // 캐시된 Transform

    
    // 오브젝트 풀링용 (효과를 미리 생성해 두고 재사용)
    private GameObject[] _effectPool;
    private Coroutine[] _effectTimers;
    private int _poolSize = 5; // 필요 시 조정
    /// <summary>
    /// Next pool slot to hand out, advanced round-robin, so with 5 slots the sixth interaction
    /// reuses slot 0.
    /// </summary>
    private int _currentEffectIndex = 0;
    
    void Start()
    {
        stpatrickPanelManager.SetActive(false);
        isInteractingSt = false;

        // 플레이어 찾기: "Player" 태그 사용
        player = GameObject.FindGameObjectWithTag("Player");

        // Transform 캐시
        if (player != null)
        {
            playerTransform = player.transform;
        }
        
        // 효과 풀링 초기화
        _effectPool = new GameObject[_poolSize];
        _effectTimers = new Coroutine[_poolSize];
        for (int i = 0; i < _poolSize; i++)
        {
            // Each slot gets its own instance, kept inactive until an interaction places and shows
            // it; this assumes interactionEffectPrefab is assigned.
            _effectPool[i] = Instantiate(interactionEffectPrefab);
            _effectPool[i].SetActive(false);
        }
    }

    /// <summary>
    /// The player is looked up only in Start, so if nothing carried the Player tag then, this
    /// component stays idle for good.
    /// </summary>
    void Update()
    {
        // 플레이어가 없으면 작동 중지
        if (playerTransform == null) return;

        if (!isInteractingSt)
        {
            STHandleInteractions();
        }
        else
        {
            // ESC: 종료
            if (Input.GetKeyDown(KeyCode.Escape) && stpatrickPanelManager.activeSelf)
            {
                EndInteraction();
            }
            // Runs even when Escape was not pressed, so walking away ends the interaction without
            // any key.
            CheckDistanceToCurrentInteractable();
        }
    }
    
    private void PlayCancelSound()
    {
        if (AudioManager.Instance.stpatricPanelCancelSound != null)
        {
            AudioManager.Instance.PlaySound(
                AudioManager.Instance.stpatricPanelCancelSound,
                Vector3.zero, 
                1f,   
                AudioChannel.PatrickExclusive,  // 같은 채널
                false);       // 중복 재생X
        }
    }
    
    private void STHandleInteractions()
    {
        // 입력 검사 최상단
        if (Input.GetKeyDown(interactionStKey))
        {
            // player가 null일 수도 있으니 ApproachInteractableWithTag에서 처리
            ApproachInteractableWithTag(player);
        }
    }

    private void ApproachInteractableWithTag(GameObject playerObject)
    {
        if (playerObject == null) return;

        // 근접 거리 체크
        float distance = Vector3.Distance(transform.position, playerObject.transform.position);
        
        // The panel opens and isInteractingSt is set before PatricInteraction runs, so the
        // interaction counts as started even when that method returns early.
        if (distance <= interactionDistance)
        {
            if (!stpatrickPanelManager.activeSelf)
            {
                stpatrickPanelManager.SetActive(true);
            }
            isInteractingSt = true;
            PatricInteraction(playerObject);
        }
    }

    private void PatricInteraction(GameObject playerObject)
    {
        // 패널 매니저 체크
        StPatrickPanelManager panelManager = stpatrickPanelManager.GetComponent<StPatrickPanelManager>();
        // Skips both the sound and the effect while the panel's audio is still playing; a missing
        // StPatrickPanelManager component does not block them.
        if (panelManager != null && panelManager.IsAudioPlaying())
        {
            return;
        }
        
        // 사운드 재생
        if (AudioManager.Instance.interactionSound != null)
        {
            // Plays at the player's position on the same exclusive channel that the cancel sound
            // uses at the world origin.
            AudioManager.Instance.PlaySound(
                AudioManager.Instance.interactionSound,
                playerObject.transform.position, 
                1f,   
                AudioChannel.PatrickExclusive,  // 같은 채널
                false);       // 중복 재생X
        }
        
        // 풀에서 효과 가져오기
        if (_effectPool != null)
        {
            GameObject effect = _effectPool[_currentEffectIndex];
            effect.transform.position = playerObject.transform.position;
            effect.SetActive(true);
            
            // A reused slot's earlier timer is stopped, so the effect gets its full 3 seconds.
            if (_effectTimers[_currentEffectIndex] != null)
                StopCoroutine(_effectTimers[_currentEffectIndex]);
            _effectTimers[_currentEffectIndex] = StartCoroutine(DisableEffectAfterSeconds(effect, 3f));
            _currentEffectIndex = (_currentEffectIndex + 1) % _poolSize;
        }
    }

    private IEnumerator DisableEffectAfterSeconds(GameObject effect, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // Only deactivates, so the pooled object stays available for its next round-robin turn.
        effect.SetActive(false); // Destroy 대신 비활성화
    }
    
    private void EndInteraction()
    {
        if (stpatrickPanelManager.activeSelf)
        {
            stpatrickPanelManager.SetActive(false);
        }
        isInteractingSt = false;
        PlayCancelSound();
    }

    private void CheckDistanceToCurrentInteractable()
    {
        // null 체크 중복 방지
        if (playerTransform == null) return;

        // Reads the cached Transform, so the player's current position is used each frame.
        if (Vector3.Distance(transform.position, playerTransform.position) > cancelInteractionDistance)
        {
            EndInteraction();
        }
    }
}
