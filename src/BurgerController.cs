/*
 * Drives a 2D platformer character. Each rendered frame reads keyboard and mobile-bridge input,
 * probes for ground, runs the coyote and jump-buffer timers, handles ladder entry, jump,
 * parachute, the selected X ability and swing upkeep, then records a safe standing spot and pushes
 * state to the presentation component. Each physics step applies horizontal force, ladder speed,
 * swing pumping, gravity scaling and a fall-speed clamp. The two loops share state only through
 * fields such as the input values and the isClimbing, isParachuting and isSwinging flags. rb and
 * bodyCollider are assigned only in Initialize, so it has to run before either loop touches them.
 * Trigger callbacks on the dead and ladder layers either respawn the body at the last safe ground
 * or set the ladder state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

//*************************************************************
// 파일명: BurgerController.cs ( 햄버거 주인공 컨트롤러 )
//
// [클래스 개요]: 햄버거 캐릭터 조작 및 플레이어의 능력 사용 컨트롤 -> 여러 함수로 관리중
// Instance를 어느씬에서던 쓸 수 있도록 MonoSingleton을 상속. RequireComponent로 비워져있어도 관리하도록.
//*************************************************************
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Collider2D))]
public class BurgerController : MonoSingleton<BurgerController>, IMonoSingleton
{
    [Header("References")]
    [SerializeField] private Transform groundCheck;                 // 발밑 체크 위치
    /// <summary>
    /// groundLayer feeds groundFilter for the body cast and the box casts used for ladder tops and
    /// spawn placement.
    /// </summary>
    [SerializeField] private LayerMask groundLayer;                 // 바닥 레이어

    [Header("Platform Ability")]
    [SerializeField] private BurgerPlatformObject platformPrefab;   // "평지로~" 소환용 발판 프리팹

    [Header("Attack Ability")]
    [SerializeField] private BurgerProjectile projectilePrefab;     // "공격으로~" 소환용 발사체 프리팹

    [Header("Ability Hint")]
    [SerializeField] private GameObject xKeyHint;
    /// <summary>
    /// Optional two-point line drawn from the body to the swing anchor while a swing lasts.
    /// </summary>
    [SerializeField] private LineRenderer swingLine;

    [Header("Ladder")]
    [SerializeField] private LayerMask ladderLayer;

    [Header("Respawn")]
    [SerializeField] private LayerMask deadLayer;
    /// <summary>
    /// Optional. When null, the start position comes from the object's own position.
    /// </summary>
    [SerializeField] private Transform spawnPoint;
    /// <summary>
    /// When null, UpdatePresentation returns at once, and the facing flag isRight is not updated
    /// either.
    /// </summary>
    [SerializeField] private BurgerPresentation presentation;

    private Rigidbody2D rb;
    private Collider2D bodyCollider;
    /// <summary>
    /// Built in Initialize and used by the downward body cast in TryGetGroundBelow.
    /// </summary>
    private ContactFilter2D groundFilter;

    private float moveInput;
    private float verticalInput;
    /// <summary>
    /// Refilled to coyoteTime while grounded and counted down in the air. A jump is allowed while
    /// it is positive, so with 0.12 a jump still works 0.12 s after walking off a ledge.
    /// </summary>
    private float coyoteTimer;
    /// <summary>
    /// Set on a jump press and counted down every frame. A press made 0.1 s before landing still
    /// jumps on the landing frame if it stays above zero until then.
    /// </summary>
    private float jumpBufferTimer;

    private bool isOnLadder;
    /// <summary>
    /// Set only by UpdateLadder while on a ladder. While it is true, HandleGravity uses zero
    /// gravity and HandleLadder drives the vertical speed.
    /// </summary>
    private bool isClimbing;   // W/S를 눌러 적극적으로 오르는 중 (중력 OFF 구간)
    private Collider2D currentLadder; // 현재 닿아있는 사다리 콜라이더
    private bool isGrounded;
    private bool jumpHeld;
    /// <summary>
    /// jumpPressed and jumpReleased hold only for the frame they are read. jumpHeld stays true
    /// while either the key or the mobile button is held.
    /// </summary>
    private bool jumpPressed;
    private bool jumpReleased;

    private bool isParachuting;
    private bool abilityPressed;
    private bool abilityHeld;
    private bool abilityReleased;

    /// <summary>
    /// Serialized backing field, so the unlock flag can also be set in the Inspector.
    /// </summary>
    [field: SerializeField]
    public bool IsMapUnlocked { get; private set; }

    /// <summary>
    /// At most one summoned platform and one projectile exist, and each is reused on later uses.
    /// </summary>
    private BurgerPlatformObject activePlatform;
    private BurgerProjectile activeProjectile;
    /// <summary>
    /// Added to this object when a swing starts and destroyed on release.
    /// </summary>
    private DistanceJoint2D swingJoint;
    private Vector2 swingAnchor;
    private bool isSwinging;
    private SwingPoint currentSwingPoint;
    /// <summary>
    /// Snapshot taken in Start; swing points created later are not searched.
    /// </summary>
    private SwingPoint[] swingPoints;

    private Vector2 initialPosition;
    /// <summary>
    /// Root position used for respawn. It is updated only after standing on safe ground for
    /// safePositionDelay.
    /// </summary>
    private Vector2 lastSafePosition;
    private float safeGroundTimer;
    /// <summary>
    /// The ability whose X-key hint is showing; None when no hint is pending.
    /// </summary>
    private BurgerAbilityType pendingXKeyHintAbility;

    /// <summary>
    /// Reused buffer for the ground cast. At most 8 hits are examined per cast.
    /// </summary>
    private readonly RaycastHit2D[] groundHits = new RaycastHit2D[8];

    // 기능을 BurgerController 한곳에 모두 주는 것은 구조화에 이롭지 않을 것으로 판단.
    // 원활한 사용을 위해 Ability, Collectable 모두 포함
    public readonly BurgerAbility Ability = new BurgerAbility();
    public readonly CollectableSystem Collectable = new CollectableSystem();
    [Header("Move")]
    [SerializeField] private float maxSpeed = 8f;
    [SerializeField] private float acceleration = 70f;
    [SerializeField] private float deceleration = 85f;
    [SerializeField] private float airAcceleration = 45f;
    [SerializeField] private float airDeceleration = 35f;
    [Header("Jump")]
    [SerializeField] private float jumpForce = 16f;
    [SerializeField] private float coyoteTime = 0.12f;
    [SerializeField] private float jumpBufferTime = 0.12f;
    /// <summary>
    /// A jump released while rising keeps this fraction of the upward speed, e.g. 16 becomes 7.2.
    /// </summary>
    [SerializeField] private float jumpCutMultiplier = 0.45f;
    [Header("Gravity")]
    [SerializeField] private float normalGravity = 4f;
    /// <summary>
    /// Used while falling, and while rising once jump is no longer held, so arcs end faster than
    /// they start.
    /// </summary>
    [SerializeField] private float fallGravity = 7f;
    [SerializeField] private float maxFallSpeed = 22f;
    [Header("Parachute")]
    [SerializeField] private float parachuteGravity = 1f;
    [SerializeField] private float parachuteMaxFallSpeed = 3f;
    /// <summary>
    /// The x component is mirrored by facing; y is always added upward.
    /// </summary>
    [SerializeField] private Vector2 platformSpawnOffset = new Vector2(1.5f, 1f);
    [SerializeField] private Vector2 projectileSpawnOffset = new Vector2(0.8f, 0f);

    [Header("Swing Ability")]
    [SerializeField] private float swingDetectRange = 5.0f;
    /// <summary>
    /// Swing points behind the facing direction are skipped unless they are within this horizontal
    /// distance.
    /// </summary>
    [SerializeField] private float swingDirectionSkipRange = 1.0f;
    [SerializeField] private float swingPumpForce = 120f;
    [SerializeField] private float swingLaunchBoost = 6f;
    /// <summary>
    /// On release, a speed of at least 3 earns an extra impulse of 6 along the current velocity.
    /// </summary>
    [SerializeField] private float swingLaunchThreshold = 3f;

    [Header("Ground Check")]
    [SerializeField] private Vector2 groundCheckSize = new Vector2(0.7f, 0.08f);
    [SerializeField] private float groundProbeDistance = 0.03f;
    /// <summary>
    /// A surface counts as ground only if its normal's y is at least this value. 0.65 accepts
    /// slopes up to about 49 degrees.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float minGroundNormalY = 0.65f;

    [SerializeField] private float climbSpeed = 5f;

    /// <summary>
    /// Seconds of continuous safe standing needed before lastSafePosition is overwritten.
    /// </summary>
    [SerializeField] private float safePositionDelay = 0.1f;

    /// <summary>
    /// Spawn placement box-casts down this far for ground. spawnSkin then lifts the body slightly
    /// above the hit point.
    /// </summary>
    [SerializeField] private float spawnGroundSearchDistance = 6f;
    [SerializeField] private float spawnSkin = 0.005f;

    private bool isRight = true;
    /// <summary>
    /// Frame of the last respawn. TryRespawn uses it to allow at most one respawn per frame.
    /// </summary>
    private int lastRespawnFrame = -1;

    /// <summary>
    /// 맵을 해금한다 (세이브 로드 시 호출).
    /// </summary>
    public void UnlockMap()
    {
        // Only sets the flag; nothing else in this class reads IsMapUnlocked.
        IsMapUnlocked = true;
    }

    public void SetMapUnlocked(bool isUnlocked)
    {
        IsMapUnlocked = isUnlocked;
    }

    #region 초기 세팅
    //********************************************************
    // Initialize
    // Rigidbody2D(RequireComponent) 컴포넌트 초기화
    // 중력 가속도를 일반 중력 값으로 설정
    // 물리 충돌 감지를 연속 충돌 탐지로 설정(빠르게 지나쳐 충돌 미인식 방지)
    // ContactFilter2D 초기화 및 레이어 마스크 설정.
    //    - 바닥 충돌 검사를 위한 필터 생성 및 groundLayer 마스크 적용.
    //    - 트리거 콜라이더는 충돌 검사에서 제외.
    //********************************************************
    public void Initialize()
    {
        // Both components are guaranteed by RequireComponent, so neither lookup returns null on
        // this object.
        rb = GetComponent<Rigidbody2D>();          //RequireComponent를 통한 연결
        bodyCollider = GetComponent<Collider2D>();

        rb.freezeRotation = true;                 // 회전 고정
        rb.gravityScale = normalGravity;          // 중력
        // 빠르게 이동해도 충돌이 누락되지 않게 강제하는 옵션
        rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

        // 지형 필터 세팅
        groundFilter = new ContactFilter2D(); // ContactFilter2D: 충돌/공격 메커니즘에서 충돌 검출하기 좋은 방법 (Ray, Box, Circle 등..)
        // Limits the cast to groundLayer and ignores trigger colliders, so ladder and dead-zone
        // triggers never count as ground.
        groundFilter.SetLayerMask(groundLayer);
        groundFilter.useTriggers = false;

        // Finds the hint before hiding it, so the hint starts hidden until ShowXKeyHintFor is
        // called.
        ResolveXKeyHint();
        SetXKeyHintVisible(false);
    }

    public void ShowXKeyHintFor(BurgerAbilityType type)
    {
        // Only the Attack and Platform abilities have an X-key hint; other types are ignored.
        if (type != BurgerAbilityType.Attack && type != BurgerAbilityType.Platform)
        {
            return;
        }

        pendingXKeyHintAbility = type;
        SetXKeyHintVisible(true);
    }

    private void HideXKeyHintIfUsed(BurgerAbilityType type)
    {
        // The hint is hidden only when the ability just used is the one it was shown for.
        if (pendingXKeyHintAbility != type)
        {
            return;
        }

        pendingXKeyHintAbility = BurgerAbilityType.None;
        SetXKeyHintVisible(false);
    }

    private void ResolveXKeyHint()
    {
        if (xKeyHint != null)
        {
            return;
        }

        // Passing true includes inactive children, so a hint object that starts disabled is still
        // found. The first name match wins.
        Transform[] transforms = GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < transforms.Length; i++)
        {
            string objectName = transforms[i].name;
            if (objectName == "Key_X" || objectName == "XKeyHint" || objectName == "X Key Hint")
            {
                xKeyHint = transforms[i].gameObject;
                return;
            }
        }
    }

    private void SetXKeyHintVisible(bool visible)
    {
        if (xKeyHint != null)
        {
            xKeyHint.SetActive(visible);
        }
    }

    //********************************************
    // Start
    // 씬에 존재하는 모든 SwingPoint 오브젝트 검색 및 배열에 저장
    // 시작 위치 초기화 (스폰 포인트 ↠ 없으면 ↞ 자신 위치)
    // 저장된 게임값 로드
    //********************************************
    private void Start()
    {
        // Collects every SwingPoint present at start for FindSwingPoint.
        swingPoints = FindObjectsByType<SwingPoint>(FindObjectsSortMode.None); // 찾기
        Vector2 sourceSpawnPosition = spawnPoint != null ? (Vector2)spawnPoint.position : (Vector2)transform.position;
        // Drops the start point onto ground found within spawnGroundSearchDistance. If no
        // acceptable ground is found, the raw point is kept.
        initialPosition = TryResolveSpawnPosition(sourceSpawnPosition, out Vector2 resolvedSpawnPosition) ? resolvedSpawnPosition : sourceSpawnPosition;
        lastSafePosition = initialPosition;
        // The saved game is loaded only after initialPosition and lastSafePosition have values.
        SaveManager.I.LoadGame();
    }

    #endregion

    private void Update()
    {
        // Order matters. The timers read this frame's isGrounded, HandleJump reads the buffer set
        // in ReadInput, and UpdateLadder runs before HandleJump so that a jump can end a climb in
        // the same frame.
        ReadInput();
        CheckGround();    // 접지 확인
        UpdateTimers(); // 타이머 업데이트
        UpdateLadder(); // 사다리 입력 확인
        HandleJump(); // 점프 처리
        UpdateParachute(); // 낙하산 상태
        UseActiveAbility(); // 선택된 능력 사용
        UpdateSwing(); // 스윙 유지 여부 갱신
        UpdateSafePosition();
        UpdatePresentation();
    }

    private void FixedUpdate()
    {
        // HandleGravity runs after the ladder step and ClampFallSpeed runs last, so the clamp sees
        // the velocity the earlier steps produced.
        HandleMovement();
        HandleLadder(); // 사다리 속도 처리
        HandleSwingPump(); // 스윙 펌핑 처리
        HandleGravity(); // 중력 세기 조절.
        ClampFallSpeed();
    }

    /// <summary>
    /// 키보드 및 모바일 터치 버튼(FunctionOne/Two/Three) 입력 주입.
    /// </summary>
    private void ReadInput()
    {
        Vector2 move = MobileInputBridge.Move;

        float horizontal = Input.GetAxisRaw("Horizontal");
        float vertical = Input.GetAxisRaw("Vertical");
        // The mobile stick wins whenever its axis exceeds 0.01. Otherwise the raw keyboard axis is
        // used.
        moveInput = Mathf.Abs(move.x) > 0.01f ? move.x : horizontal;
        verticalInput = Mathf.Abs(move.y) > 0.01f ? move.y : vertical;

        bool jumpKeyHeld = Input.GetButton("Jump");
        bool mobileJumpHeld = MobileInputBridge.JumpHeld;
        bool mobileJumpPressed = MobileInputBridge.ConsumeJumpPressed();
        bool mobileJumpReleased = MobileInputBridge.ConsumeJumpReleased();

        jumpPressed = Input.GetButtonDown("Jump") || mobileJumpPressed;
        jumpHeld = jumpKeyHeld || mobileJumpHeld;
        // A release counts only if the other input source is not still holding, so letting go of
        // the key while the on-screen button is held does not cut the jump.
        jumpReleased = (Input.GetButtonUp("Jump") && !mobileJumpHeld) || (mobileJumpReleased && !jumpKeyHeld);

        if (jumpPressed)
        {
            jumpBufferTimer = jumpBufferTime;
        }

        bool abilityKeyHeld = Input.GetKey(KeyCode.X);
        bool mobileAbilityHeld = MobileInputBridge.AbilityHeld;
        bool mobileAbilityPressed = MobileInputBridge.ConsumeAbilityPressed();
        bool mobileAbilityReleased = MobileInputBridge.ConsumeAbilityReleased();
        abilityPressed = Input.GetKeyDown(KeyCode.X) || mobileAbilityPressed;
        abilityHeld = abilityKeyHeld || mobileAbilityHeld;
        // Same rule as for jump, applied to the X ability.
        abilityReleased = (Input.GetKeyUp(KeyCode.X) && !mobileAbilityHeld) || (mobileAbilityReleased && !abilityKeyHeld);

        // 숫자키 1/2/3 → Platform/Swing/Attack 선택
        for (int key = 1; key <= 3; key++)
        {
            // Alpha0 + key gives Alpha1 to Alpha3, and the number is cast directly to
            // BurgerAbilityType, so Alpha1 selects the enum member whose value is 1.
            if (Input.GetKeyDown(KeyCode.Alpha0 + key))
            {
                ChangeSelectedAbility((BurgerAbilityType)key);
            }
        }
    }

    /// <summary>
    /// 버거 휠 능력 선택 버튼에서 호출한다. 효과음이나 저장이 필요하면 이 함수로 연결한다.
    /// </summary>
    public void ChangeSelectedAbility(BurgerAbilityType type, bool playSound = true)
    {
        // The sound and the save happen only if SelectedActiveAbility actually differs after the
        // change request. Re-selecting the current ability does nothing further.
        BurgerAbilityType previousAbility = Ability.SelectedActiveAbility;
        Ability.ChangeSelectedActiveAbility(type);
        if (playSound && Ability.SelectedActiveAbility != previousAbility)
        {
            AudioManager.I.PlaySelect();
        }

        if (Ability.SelectedActiveAbility != previousAbility)
        {
            SaveManager.I.SaveGame();
        }
    }
    /// <summary>
    /// 사다리 진입 감지 및 등반 시작 처리
    /// </summary>
    private void UpdateLadder()
    {
        if (!isOnLadder)
        {
            // Leaving every ladder trigger also ends any climb.
            isClimbing = false;
            return;
        }

        // W/S 계속 누르면 오름 or 내려옴

        if (!isClimbing && Mathf.Abs(verticalInput) > 0.01f && rb.linearVelocity.y <= 0f)
        {
            // A climb starts only while not rising, so a jump passing upward through a ladder is
            // not grabbed.
            isClimbing = true;
            // 등반 시작 시 수평 속도 초기화 (관성 제거)
            rb.linearVelocity = new Vector2(0f, rb.linearVelocity.y);
        }
    }

    private void HandleLadder()
    {
        // 등반 중이 아니면 → 사다리 안에 있어도 중력 적용
        if (!isClimbing) return;

        // With climbSpeed 5, full up input gives 5 units/s and full down input gives -5.
        float targetVerticalVelocity = verticalInput * climbSpeed;

        if (currentLadder != null)
        {
            if (!TryGetCurrentLadderBounds(out float ladderBottom, out float ladderTop))
            {
                // Without usable bounds, the vertical velocity is not overridden this step.
                return;
            }

            float bodyY = rb.position.y;
            // bodyCenterOffset converts between the rigidbody root and the collider centre.
            // bodyHalfHeight is half the collider height.
            float bodyCenterOffset = bodyCollider != null
                ? bodyCollider.bounds.center.y - transform.position.y
                : 0f;
            float bodyHalfHeight = bodyCollider != null
                ? bodyCollider.bounds.extents.y
                : 0f;

            // topY puts the body's bottom on the ladder top, and attachTopY puts its centre there.
            // Example: top 10, offset 0.5, half-height 0.5 gives topY 10 and attachTopY 9.5.
            float topY = ladderTop - bodyCenterOffset + bodyHalfHeight;
            float attachTopY = ladderTop - bodyCenterOffset;
            // The body climbs out to stand on top only when ground exists there. Otherwise it
            // stops hanging with its centre at the ladder top.
            float turnAroundY = HasGroundBelowAt(new Vector2(rb.position.x, topY), groundProbeDistance)
                ? topY
                : attachTopY;
            // bottomY lets the body descend until its top edge reaches the ladder bottom.
            float bottomY = ladderBottom - bodyCenterOffset - bodyHalfHeight;
            // Predicts one physics step ahead, so the body snaps to the limit instead of
            // overshooting it.
            float nextY = bodyY + targetVerticalVelocity * Time.fixedDeltaTime;

            if (targetVerticalVelocity > 0f && nextY >= turnAroundY)
            {
                rb.position = new Vector2(rb.position.x, turnAroundY);
                targetVerticalVelocity = 0f;
            }
            else if (targetVerticalVelocity < 0f && nextY <= bottomY)
            {
                rb.position = new Vector2(rb.position.x, bottomY);
                targetVerticalVelocity = 0f;
            }
        }

        rb.linearVelocity = new Vector2(rb.linearVelocity.x, targetVerticalVelocity);
    }

    private bool TryGetCurrentLadderBounds(out float bottom, out float top)
    {
        bottom = 0f;
        top = 0f;

        if (currentLadder == null)
        {
            return false;
        }

        // A tilemap ladder's extent is taken from its own tile column, because the collider bounds
        // can cover the whole tilemap. Other colliders use their bounds.
        if (TryGetCurrentLadderTileBounds(out bottom, out top))
        {
            return true;
        }

        Bounds ladderBounds = currentLadder.bounds;
        bottom = ladderBounds.min.y;
        top = ladderBounds.max.y;
        return true;
    }

    private bool TryGetCurrentLadderTileBounds(out float bottom, out float top)
    {
        bottom = 0f;
        top = 0f;

        if (currentLadder == null)
        {
            return false;
        }

        Tilemap tilemap = currentLadder.GetComponent<Tilemap>();
        return tilemap != null && TryGetLadderTileBounds(tilemap, rb.position, out bottom, out top);
    }

    private bool TryGetLadderTileBounds(Tilemap tilemap, Vector2 position, out float bottom, out float top)
    {
        bottom = 0f;
        top = 0f;

        if (!TryFindLadderCell(tilemap, position, out Vector3Int cell))
        {
            return false;
        }

        int ladderBottomCell = cell.y;
        int ladderTopCell = cell.y;

        // Walks down and up the column from the found cell while tiles continue, so the result is
        // the contiguous run of ladder tiles.
        while (tilemap.HasTile(new Vector3Int(cell.x, ladderBottomCell - 1, cell.z)))
        {
            ladderBottomCell--;
        }

        while (tilemap.HasTile(new Vector3Int(cell.x, ladderTopCell + 1, cell.z)))
        {
            ladderTopCell++;
        }

        Vector3 bottomWorld = tilemap.CellToWorld(new Vector3Int(cell.x, ladderBottomCell, cell.z));
        // CellToWorld returns a cell's lower corner, so the cell above the top tile gives the top
        // edge. Example: tiles at rows 3 to 6 with unit cells at origin give bottom 3 and top 7.
        Vector3 topWorld = tilemap.CellToWorld(new Vector3Int(cell.x, ladderTopCell + 1, cell.z));

        bottom = bottomWorld.y;
        top = topWorld.y;
        return top > bottom;
    }

    private bool TryFindLadderCell(Tilemap tilemap, Vector2 position, out Vector3Int cell)
    {
        // If the body's own cell has no tile, the nearest tiled cell among the 8 neighbours (by
        // centre distance) is used.
        cell = tilemap.WorldToCell(position);

        if (tilemap.HasTile(cell))
        {
            return true;
        }

        float bestDistanceSqr = float.MaxValue;
        Vector3Int bestCell = cell;

        for (int xOffset = -1; xOffset <= 1; xOffset++)
        {
            for (int yOffset = -1; yOffset <= 1; yOffset++)
            {
                Vector3Int candidateCell = cell + new Vector3Int(xOffset, yOffset, 0);

                if (!tilemap.HasTile(candidateCell))
                {
                    continue;
                }

                Vector2 cellCenter = tilemap.GetCellCenterWorld(candidateCell);
                float distanceSqr = (cellCenter - position).sqrMagnitude;

                if (distanceSqr < bestDistanceSqr)
                {
                    bestDistanceSqr = distanceSqr;
                    bestCell = candidateCell;
                }
            }
        }

        // No tile in the 3x3 block leaves the distance untouched, which means failure.
        if (bestDistanceSqr == float.MaxValue)
        {
            return false;
        }

        cell = bestCell;
        return true;
    }

    /// <summary>
    /// 발밑 바닥에 접지해 있는지 확인
    /// </summary>
    private void CheckGround()
    {
        // Grounded means the body cast finds an acceptable ground surface within
        // groundProbeDistance.
        isGrounded = TryGetGroundBelow(groundProbeDistance, out _);
    }

    private void UpdateTimers()
    {
        if (isGrounded)
        {
            coyoteTimer = coyoteTime;
        }
        else
        {
            coyoteTimer -= Time.deltaTime;
        }

        // The buffer keeps falling below zero; only whether it is positive matters.
        jumpBufferTimer -= Time.deltaTime;
    }

    #region 움직임
    /// <summary>
    /// 움직임 핸들러 (감속 가속)
    /// </summary>
    private void HandleMovement()
    {
        // While swinging, the joint and HandleSwingPump control motion instead.
        if (isSwinging)
        {
            return;
        }

        float targetVelocity = moveInput * maxSpeed;
        float velocityDifference = targetVelocity - rb.linearVelocity.x;
        bool isInputMoving = Mathf.Abs(moveInput) > 0.01f;
        float controlAmount;

        if (isGrounded)
        {
            controlAmount = isInputMoving ? acceleration : deceleration;
        }
        else
        {
            controlAmount = isInputMoving ? airAcceleration : airDeceleration;
        }

        // Example: standing still with full right input on the ground gives (8 - 0) * 70 = 560.
        // With no input at speed 8 it gives (0 - 8) * 85 = -680, braking toward zero.
        float movementForce = velocityDifference * controlAmount;

        rb.AddForce(Vector2.right * movementForce);

    }

    private void HandleSwingPump()
    {
        if (!isSwinging || Mathf.Abs(moveInput) < 0.01f)
        {
            return;
        }

        Vector2 ropeDirection = swingAnchor - (Vector2)transform.position;
        // The tangent is the rope direction rotated a quarter turn. With the anchor straight
        // above, the tangent is (1, 0).
        Vector2 tangent = new Vector2(ropeDirection.y, -ropeDirection.x).normalized;
        // Taking the dot with right makes right input push toward screen right. The push fades to
        // zero as the rope nears horizontal.
        float inputSign = Vector2.Dot(tangent, Vector2.right) * moveInput;

        rb.AddForce(tangent * inputSign * swingPumpForce, ForceMode2D.Force);
    }

    private void HandleJump()
    {
        // On a ladder, a climb permits a jump even without ground or coyote time.
        bool canUseJumpBuffer = coyoteTimer > 0f || isClimbing;

        if (jumpBufferTimer > 0f && canUseJumpBuffer)
        {
            if (isClimbing)
            {
                isClimbing = false; // 점프 시 사다리 탈출
            }

            // Vertical speed is zeroed first, so the impulse gives the same jump whether the body
            // was falling or rising.
            rb.linearVelocity = new Vector2(rb.linearVelocity.x, 0f);
            rb.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
            AudioManager.I.PlayJump();

            // Clearing both values stops one press or one coyote window from producing a second
            // jump.
            jumpBufferTimer = 0f;
            coyoteTimer = 0f;
        }

        //짧게누르면 점점 올라가다 떨어짐.
        if (jumpReleased && rb.linearVelocity.y > 0f)
        {
            rb.linearVelocity = new Vector2(rb.linearVelocity.x, rb.linearVelocity.y * jumpCutMultiplier);
        }

    }
    #endregion 

    /// <summary>
    /// 스윙 능력 선택 시 붙잡을 수 있는 스윙 포인트
    /// </summary>
    public SwingPoint SwingTarget
    {
        get
        {
            // Null while already swinging or when Swing is not selected. Otherwise each read scans
            // every stored swing point.
            if (isSwinging || Ability.SelectedActiveAbility != BurgerAbilityType.Swing)
                return null;
            return FindSwingPoint();
        }
    }

    public SwingPoint CurrentSwingPoint => currentSwingPoint;

    private void UseSwingAbility()
    {
        SwingPoint swingPoint = SwingTarget;
        if (swingPoint == null)
        {
            return;
        }

        // The anchor is fixed as a world point at attach time.
        swingAnchor = swingPoint.transform.position;
        isSwinging = true;
        currentSwingPoint = swingPoint;

        swingJoint = gameObject.AddComponent<DistanceJoint2D>();
        swingJoint.connectedAnchor = swingAnchor;
        // With auto-configuration off, the rope length stays at the distance measured at attach
        // time.
        swingJoint.autoConfigureDistance = false;
        swingJoint.distance = Vector2.Distance(transform.position, swingAnchor);
        swingJoint.enableCollision = true;

        if (swingLine != null)
        {
            swingLine.positionCount = 2;
            swingLine.enabled = true;
        }

        AudioManager.I.PlaySwingAttach();
    }
    private SwingPoint FindSwingPoint()
    {
        SwingPoint closestPoint = null;
        float closestDistance = float.MaxValue;
        float facingSign = isRight ? 1f : -1f;

        // Among the points in front or near enough, the nearest one within swingDetectRange wins.
        // Ties keep the earlier point.
        foreach (SwingPoint swingPoint in swingPoints)
        {
            float deltaX = swingPoint.transform.position.x - transform.position.x;

            // Example facing right with skip range 1: a point at deltaX -0.5 is kept, while one at
            // -2 is skipped.
            if (Mathf.Abs(deltaX) > swingDirectionSkipRange && deltaX * facingSign < 0f)
            {
                continue;
            }

            float distance = Vector2.Distance(transform.position, swingPoint.transform.position);

            if (distance > swingDetectRange) continue;

            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestPoint = swingPoint;
            }
        }
        return closestPoint;
    }
    private void ReleaseSwing()
    {
        isSwinging = false;
        currentSwingPoint = null;

        // Unity destroys the component at the end of the frame; the field is cleared right away.
        Destroy(swingJoint);
        swingJoint = null;

        // The boost scales with nothing but direction: any speed of at least 3 gets the same
        // impulse of 6.
        if (rb.linearVelocity.magnitude >= swingLaunchThreshold)
        {
            rb.AddForce(rb.linearVelocity.normalized * swingLaunchBoost, ForceMode2D.Impulse);
        }

        if (swingLine != null)
        {
            swingLine.enabled = false;
        }
    }

    private void UpdateSwing()
    {
        if (!isSwinging) return;

        // X키를 누르고 있는 동안 스윙 유지, 손 떼면 해제
        if (abilityReleased || !abilityHeld)
        {
            // The swing lasts only while X stays held. Releasing the key or losing the hold ends
            // it.
            ReleaseSwing();
            return;
        }

        if (swingLine == null)
        {
            return;
        }

        // The rope line follows the body every frame.
        swingLine.SetPosition(0, transform.position);
        swingLine.SetPosition(1, swingAnchor);
    }

    /// <summary>
    /// [XMl 문서] 나아가던 방향으로 쏘는 발사체 기능을 하는 함수
    /// </summary>
    private bool UseAttackAbility()
    {
        if (projectilePrefab == null)
        {
            Debug.LogError("[Ability] projectilePrefab이 할당되지 않았습니다. Inspector에서 연결해주세요.");
            return false;
        }

        if (activeProjectile == null)
        {
            // Created once. Pressing again re-activates the same projectile from the new spawn
            // point.
            activeProjectile = Instantiate(projectilePrefab);
        }

        float facingSign = isRight ? 1f : -1f;
        // Example: offset (0.8, 0) spawns 0.8 units to the right when facing right and 0.8 to the
        // left otherwise.
        Vector2 spawnPosition = (Vector2)transform.position + new Vector2(projectileSpawnOffset.x * facingSign, projectileSpawnOffset.y);

        activeProjectile.Activate(spawnPosition, facingSign);
        AudioManager.I.PlayAttack();
        return true;
    }

    /// <summary>
    /// [XML 문서] 간이 발판을 소환하는 능력을 사용하는 함수
    /// </summary>
    private bool UsePlatformAbility()
    {
        if (platformPrefab == null)
        {
            Debug.LogError("[Ability] platformPrefab이 할당되지 않았습니다. Inspector에서 연결해주세요.");
            return false;
        }

        if (activePlatform == null)
        {
            activePlatform = Instantiate(platformPrefab);
        }
        float facingSign = isRight ? 1f : -1f;
        Vector2 spawnPosition = (Vector2)transform.position + new Vector2(platformSpawnOffset.x * facingSign, platformSpawnOffset.y);

        // Activating again moves the single platform to the new spot.
        activePlatform.Activate(spawnPosition);

        AudioManager.I.PlayPlatform();
        return true;
    }

    /// <summary>
    /// [XML 문서] 능력 종합 사용 함수
    /// </summary>
    private void UseActiveAbility()
    {
        // Abilities fire only on the frame X is pressed.
        if (!abilityPressed)
        {
            return;
        }

        Debug.Log($"[Ability] X pressed — SelectedActiveAbility: {Ability.SelectedActiveAbility}");

        switch (Ability.SelectedActiveAbility)
        {
            case BurgerAbilityType.None:
                Debug.LogWarning("[Ability] 선택된 능력이 없습니다. 숫자키(1/2/3)로 능력을 선택하세요.");
                break;
            case BurgerAbilityType.Platform:
                if (UsePlatformAbility())
                    HideXKeyHintIfUsed(BurgerAbilityType.Platform);
                break;
            case BurgerAbilityType.Swing:
                // Swing never clears the X-key hint, matching ShowXKeyHintFor, which accepts only
                // Attack and Platform.
                UseSwingAbility();
                break;
            case BurgerAbilityType.Attack:
                if (UseAttackAbility())
                    HideXKeyHintIfUsed(BurgerAbilityType.Attack);
                break;
        }
    }

    /// <summary>
    /// [XML 문서] 낙하산 상태 갱신
    /// </summary>
    private void UpdateParachute()
    {
        // The parachute needs the ability unlocked and the body airborne; landing always closes
        // it.
        if (!Ability.IsUnlocked(BurgerAbilityType.Parachute) || isGrounded)
        {
            isParachuting = false;
            return;
        }

        // It opens only while falling with jump held. Once open, it stays open while jump is held
        // even if the body rises, and closes on release.
        if (rb.linearVelocity.y < 0f && jumpHeld)
        {
            isParachuting = true;
            return;
        }

        if (!jumpHeld)
        {
            isParachuting = false;
        }
    }

    private void UpdatePresentation()
    {
        if (presentation == null)
        {
            return;
        }

        // With input inside the dead zone, the last facing is kept.
        if (moveInput > 0.01f)
        {
            isRight = true;
        }
        else if (moveInput < -0.01f)
        {
            isRight = false;
        }

        HashSet<BurgerAbilityType> unlockedAbilities = new HashSet<BurgerAbilityType>();
        // Every unlocked type except None is reported to the presentation.
        foreach (BurgerAbilityType type in Enum.GetValues(typeof(BurgerAbilityType)))
        {
            if (type != BurgerAbilityType.None && Ability.IsUnlocked(type))
            {
                unlockedAbilities.Add(type);
            }
        }

        HashSet<BurgerAbilityType> activeByState = new HashSet<BurgerAbilityType>();
        if (isParachuting)
        {
            activeByState.Add(BurgerAbilityType.Parachute);
        }

        // The platform and projectile count as in use while their objects are active.
        if (activePlatform != null && activePlatform.gameObject.activeSelf)
        {
            activeByState.Add(BurgerAbilityType.Platform);
        }

        if (activeProjectile != null && activeProjectile.gameObject.activeSelf)
        {
            activeByState.Add(BurgerAbilityType.Attack);
        }

        if (isSwinging)
        {
            activeByState.Add(BurgerAbilityType.Swing);
        }

        presentation.Apply(new BurgerPresentationContext(isRight, activeByState, unlockedAbilities));
    }

    /// <summary>
    /// HandleGravity : 상태에 따라 중력 세기를 조절하는 함수
    /// 점프 시 차오르는 느낌, 하강 시작 시 더 빠르게 떨어지는 느낌
    /// </summary>
    private void HandleGravity()
    {
        // Priority order: climbing, parachute, falling, rising without jump held, then normal. At
        // exactly zero vertical speed, normal gravity applies.
        if (isClimbing)
        {
            rb.gravityScale = 0f;
            return;
        }

        if (isParachuting)
        {
            rb.gravityScale = parachuteGravity;
            return;
        }

        // 3. 떨어질 때
        if (rb.linearVelocity.y < 0f)
        {
            rb.gravityScale = fallGravity;
            return;
        }

        // 4. 상승 중 버튼 뗐음 (점프 cut)
        if (rb.linearVelocity.y > 0f && !jumpHeld)
        {
            rb.gravityScale = fallGravity;
            return;
        }

        // 5. 상승 중 버튼 누르는 중
        rb.gravityScale = normalGravity;
    }

    /// <summary>
    /// [XML 문서]
    /// 최대 낙하 가속제한 및 특수 낙하산 착용 시의 최대 낙하 가속제한 기능을 담은 함수.
    /// </summary>
    private void ClampFallSpeed()
    {
        if (isClimbing)
        {
            return;
        }

        // Example: falling at -25 is clamped to -22, or to -3 while parachuting.
        float limit = isParachuting ? -parachuteMaxFallSpeed : -maxFallSpeed;

        if (rb.linearVelocity.y < limit)
        {
            rb.linearVelocity = new Vector2(rb.linearVelocity.x, limit);
        }
    }
    /// <summary>
    /// [XML 문서] 마지막으로 플레이어가 안전하게 서있었던 위치를 저장하는 함수
    /// </summary>
    private void UpdateSafePosition()
    {
        // Any frame off the ground restarts the safe-standing timer.
        if (!isGrounded)
        {
            safeGroundTimer = 0f;
            return;
        }

        // The standing ground must also be acceptable respawn ground and the body must not overlap
        // the dead layer. Otherwise the timer restarts.
        if (!TryGetGroundBelow(groundProbeDistance, out RaycastHit2D groundHit) ||
            !IsSafeRespawnGround(groundHit) ||
            IsBodyOverlappingLayer(rb.position, deadLayer))
        {
            safeGroundTimer = 0f;
            return;
        }

        safeGroundTimer += Time.deltaTime;

        if (safeGroundTimer < safePositionDelay)
        {
            return;
        }

        // Stores the rigidbody root position, matching what TeleportTo and Respawn assign.
        lastSafePosition = rb.position;
    }

    /// <summary>
    /// [XML 문서]
    /// 지정한 좌표점으로 강제로 텔레포트 하는 함수.
    /// 좌표점만의 이동을 하는 것이 아닌 상태를 초기화하며 이동함.
    /// </summary>
    /// <param name="position">텔레포트 할 좌표점</param>
    public void TeleportTo(Vector2 position)
    {
        // Ends the swing and the climb before moving, so no joint pulls the body back.
        if (isSwinging)
        {
            ReleaseSwing();
        }

        if (isClimbing)
        {
            isClimbing = false;
        }

        rb.linearVelocity = Vector2.zero;
        rb.position = position;
        // Syncs transforms so physics queries later in the same frame see the new position.
        Physics2D.SyncTransforms();
    }

    public void RestoreSavedPosition(Vector2 position)
    {
        // 공중에서 저장된 위치는 안전 위치가 아니므로 그 아래의 안전한 바닥만 인정한다.
        if (TryResolveSpawnPosition(position, out Vector2 groundPosition) && !IsBodyOverlappingLayer(groundPosition, deadLayer))
        {
            lastSafePosition = groundPosition;
        }

        TeleportTo(position);
    }

    /// <summary>
    /// 최초 설정한 초기/시작 텔레포트 지점으로 초기화하며 텔레포트 해주는 함수.
    /// </summary>
    public void TeleportToInitialPosition()
    {
        // Prefers the spawn point placed onto ground, then the raw spawn point, then
        // initialPosition.
        Vector2 respawnPosition = spawnPoint != null ? (Vector2)spawnPoint.position : initialPosition;

        if (spawnPoint != null && TryResolveSpawnPosition(spawnPoint.position, out Vector2 resolvedSpawnPosition))
        {
            respawnPosition = resolvedSpawnPosition;
        }

        isParachuting = false;
        jumpBufferTimer = 0f;
        coyoteTimer = 0f;
        rb.angularVelocity = 0f;
        // Resets the respawn target too, so a later death returns here.
        lastSafePosition = respawnPosition;
        TeleportTo(respawnPosition);
    }

    /// <summary>
    /// [XML 문서] 위험 지역(deadLayer)에 닿았을 시의 리스폰 함수.
    /// </summary>
    private void Respawn()
    {
        // 리스폰 시 모든 진행 상태 초기화 후 안전 위치로 이동
        if (isSwinging) ReleaseSwing();
        isClimbing = false;
        isParachuting = false;
        jumpBufferTimer = 0f;
        coyoteTimer = 0f;
        rb.linearVelocity = Vector2.zero;
        rb.angularVelocity = 0f;
        // Unlike TeleportTo, this also clears the parachute and timer state and plays the respawn
        // sound.
        rb.position = ResolveRespawnPosition();
        Physics2D.SyncTransforms();

        AudioManager.I.PlayRespawn();
    }


    /// <summary>
    /// 탭 전환 / 일시정지 등 OS 동작으로 포커스를 잃었을 때
    /// 입력 값과 모바일 버튼(MobileInputBridge) 상태가 남아있지 않도록 초기화.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            // Losing focus clears held inputs and any swing.
            ClearInterruptedInputState();
        }
    }

    /// <summary>
    /// Pausing the application clears held inputs in the same way.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            ClearInterruptedInputState();
        }
    }

    /// <summary>
    /// [XML 문서] 중간 전환 시 남아있는 입력 상태를 초기화하고 스윙을 해제하는 함수.
    /// </summary>
    private void ClearInterruptedInputState()
    {
        moveInput = 0f;
        verticalInput = 0f;
        jumpPressed = false;
        jumpHeld = false;
        jumpReleased = false;
        abilityPressed = false;
        abilityHeld = false;
        abilityReleased = false;
        // Clears the mobile button state as well, so no press or release carries over after
        // resuming.
        MobileInputBridge.ResetAll();

        if (isSwinging)
        {
            ReleaseSwing();
        }
    }

    /// <summary>
    /// [XML 문서] 리스폰 위치를 결정하는 함수
    /// </summary>
    private Vector2 ResolveRespawnPosition()
    {
        // Uses lastSafePosition while it is clear of the dead layer. Otherwise it tries the spawn
        // point placed onto ground and adopts it as the new safe spot if that is clear. If both
        // fail, lastSafePosition is returned as is.
        if (!IsBodyOverlappingLayer(lastSafePosition, deadLayer))
        {
            return lastSafePosition;
        }

        Vector2 resolvedSpawnPosition = lastSafePosition;
        bool didResolveSpawnPoint = spawnPoint != null &&
            TryResolveSpawnPosition(spawnPoint.position, out resolvedSpawnPosition);

        if (didResolveSpawnPoint && !IsBodyOverlappingLayer(resolvedSpawnPosition, deadLayer))
        {
            lastSafePosition = resolvedSpawnPosition;
            return resolvedSpawnPosition;
        }

        return lastSafePosition;
    }

    /// <summary>
    /// [XML 문서] 바닥을 찾아내는 감지 함수
    /// </summary>
    private bool TryGetGroundBelow(float distance, out RaycastHit2D bestHit)//distance -> 바닥 감지 범위 설정.
    {
        bestHit = default;

        if (bodyCollider == null)
        {
            return false;
        }

        // 콜라이더를 아래로 캐스트해서 가장 가까운 바닥면을 찾음
        int hitCount = bodyCollider.Cast(Vector2.down, groundFilter, groundHits, distance);
        // Among the cast hits, the nearest one passing IsGroundSurface becomes bestHit.
        float closestDistance = float.MaxValue;

        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit2D hit = groundHits[i];
            if (!IsGroundSurface(hit))
            {
                continue;
            }

            if (hit.distance >= closestDistance)
            {
                continue;
            }

            closestDistance = hit.distance;
            bestHit = hit;
        }

        // A default bestHit has no collider, so no acceptable hit returns false.
        return bestHit.collider != null;
    }

    private bool HasGroundBelowAt(Vector2 bodyPosition, float distance)
    {
        if (bodyCollider == null)
        {
            return false;
        }

        Bounds bodyBounds = bodyCollider.bounds;
        // worldOffset is the collider centre minus the root position. It turns a root position
        // into a body centre for the cast.
        Vector2 worldOffset = (Vector2)(bodyBounds.center - transform.position);
        // Casts the full body box from a hypothetical position, so HandleLadder can test for
        // ground above the ladder before moving there.
        RaycastHit2D hit = Physics2D.BoxCast(
            bodyPosition + worldOffset,
            bodyBounds.size,
            0f,
            Vector2.down,
            distance,
            groundLayer
        );

        return IsGroundSurface(hit);
    }

    /// <summary>
    /// [XML 문서] 스폰 좌표 아래의 안전한 바닥을 찾아
    /// 몸체가 바닥 위(spawnSkin 만큼 띄워서)에 서도록 위치를 보정하는 함수
    /// </summary>
    private bool TryResolveSpawnPosition(Vector2 sourcePosition, out Vector2 resolvedPosition)
    {
        resolvedPosition = sourcePosition;

        if (bodyCollider == null)
        {
            return false;
        }

        Bounds bodyBounds = bodyCollider.bounds;
        Vector2 worldOffset = (Vector2)(bodyBounds.center - transform.position);
        Vector2 sourceBodyPosition = sourcePosition + worldOffset;
        Vector2 bodySize = bodyBounds.size;

        RaycastHit2D hit = Physics2D.BoxCast(
            sourceBodyPosition,
            bodySize,
            0f,
            Vector2.down,
            spawnGroundSearchDistance,
            groundLayer
        );

        if (!IsSafeRespawnGround(hit))
        {
            return false;
        }

        // Example: ground hit at y 2, half-height 0.5 and skin 0.005 give a body centre of 2.505.
        // With offset y 0.25, the root goes to 2.255. The x position is never changed.
        float targetBodyY = hit.point.y + bodyBounds.extents.y + spawnSkin;
        float targetRootY = targetBodyY - worldOffset.y;
        resolvedPosition = new Vector2(sourcePosition.x, targetRootY);
        return true;
    }

    /// <summary>
    /// 바닥으로 인정할 수 있는 면(법선 기준)인지 확인
    /// </summary>
    private bool IsGroundSurface(RaycastHit2D hit)
    {
        if (hit.collider == null)
        {
            return false;
        }

        // Walls and steep slopes whose normal y falls below minGroundNormalY are rejected.
        if (hit.normal.y < minGroundNormalY)
        {
            return false;
        }

        return true;
    }

    private bool IsSafeRespawnGround(RaycastHit2D hit)
    {
        if (!IsGroundSurface(hit))
        {
            return false;
        }

        // Ground belonging to a BurgerPlatformObject or a DestructibleWall, on the hit collider or
        // its parents, is never used as respawn ground.
        if (hit.collider.GetComponentInParent<BurgerPlatformObject>() != null)
        {
            return false;
        }

        return hit.collider.GetComponentInParent<DestructibleWall>() == null;
    }

    private bool IsBodyOverlappingLayer(Vector2 bodyPosition, LayerMask layerMask)
    {
        if (bodyCollider == null)
        {
            return false;
        }

        Bounds bodyBounds = bodyCollider.bounds;
        Vector2 worldOffset = (Vector2)(bodyBounds.center - transform.position);
        Vector2 bodyCenter = bodyPosition + worldOffset;
        // The box is shrunk to 95%, so dead-layer colliders that only touch the body's edges are
        // less likely to count.
        Vector2 overlapSize = bodyBounds.size * 0.95f;

        return Physics2D.OverlapBox(bodyCenter, overlapSize, 0f, layerMask) != null;
    }

    /// <summary>
    /// 위험 지역 / 사다리 트리거 처리
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Shifts 1 by the layer index and tests that bit in the mask.
        if (((1 << other.gameObject.layer) & deadLayer) != 0)
        {
            // Enter and Stay both call TryRespawn, so staying inside keeps triggering, at most
            // once per frame.
            TryRespawn();
        }

        if (((1 << other.gameObject.layer) & ladderLayer) != 0)
        {
            isOnLadder = true;
            // Remembers the most recently entered ladder trigger.
            currentLadder = other;
        }
    }


    private void OnTriggerStay2D(Collider2D other)
    {
        if (((1 << other.gameObject.layer) & deadLayer) != 0)
        {
            TryRespawn();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Exiting any ladder-layer trigger clears all ladder state at once.
        if (((1 << other.gameObject.layer) & ladderLayer) != 0)
        {
            isOnLadder = false;
            isClimbing = false;
            currentLadder = null;
        }
    }

    /// <summary>
    /// 같은 프레임에 중복 리스폰되지 않도록 막는 함수
    /// </summary>
    private void TryRespawn()
    {
        // Several dead-layer callbacks in the same frame produce a single respawn.
        if (Time.frameCount == lastRespawnFrame)
        {
            return;
        }

        lastRespawnFrame = Time.frameCount;
        Respawn();
    }

    private void OnDrawGizmosSelected()
    {
        if (groundCheck == null)
        {
            return;
        }

        Gizmos.color = Color.green;
        // Draws the groundCheck box in the editor when the object is selected.
        Gizmos.DrawWireCube(groundCheck.position, groundCheckSize);
    }

    private void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        Gizmos.color = Color.cyan;
        // In play mode, marks the current respawn spot.
        Gizmos.DrawWireSphere(lastSafePosition, 0.3f);
    }
}
