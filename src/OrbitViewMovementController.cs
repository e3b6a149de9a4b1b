/*
 * Turns touch, mouse and keyboard-action input into orbit camera motion: one finger rotates, two
 * fingers pan, zoom or both, and middle-mouse drags or the two action handlers shift the camera
 * target. Each touch event is stored per finger in touches, then after a cooldown classified into
 * a CameraControlMode, then applied using the fingers recorded in usedTouches. Changing
 * ControlMode clears usedTouches and snapshots the starting camera and finger state, so
 * SetControlMode must fill usedTouches only after the mode is assigned. Distances in centimetres
 * are converted to pixels through the screen DPI, so gesture thresholds stay the same physical
 * size across devices. Rotation is sent through named actions looked up at run time, while pan and
 * zoom write the camera's Target and Distance directly.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Daltalia;
using Daltalia.ActionsSystem;
using Daltalia.Cameras;
using Daltalia.DependencyInjection;
using Daltalia.Input;
using static Daltalia.Input.Mouse;
using static Daltalia.Input.Touches;
using Daltalia.UI;
using ActionHandler = Daltalia.ActionsSystem.ActionHandler;
using Event = Daltalia.Input.Touches.Event;
using EventTarget = Daltalia.Input.Touches.EventTarget;

[ActionHandler]
public class OrbitViewMovementController : MonoBehaviourInject, InputEventTarget, Daltalia.Input.Mouse.EventTarget, EventTarget
{
	/// <summary>
	/// Centimetres to inches: a cm value times this times DPI gives pixels, e.g. 0.1 cm at 400 dpi
	/// is about 15.7 px.
	/// </summary>
	private const float CmToInchConversionMult = 0.393701f;
	/// <summary>
	/// Inches to centimetres: a pixel delta divided by DPI and multiplied by this gives centimetres
	/// of finger travel.
	/// </summary>
	private const float InchToCM = 2.54f;
	
    public float KeyboardSensivity = 1f;
    /// <summary>
    /// Rotation action value per centimetre of finger travel, so 1 cm of drag sends 12.5.
    /// </summary>
    public float rotationSpeedPerCm = 12.5f;
    public float movementSpeed = 1f;
	private float zoomSpeed = 0.3f;

	[Inject]
	private readonly InputSystem inputSystem;
	/// <summary>
	/// Used only to subscribe and unsubscribe this handler; action lookup goes through
	/// actionsManager.
	/// </summary>
	[Inject]
	private readonly ActionsManager actionManager;
	[Inject]
	private readonly ActionsManager actionsManager;
	private OrbitViewCamera orbitViewCamera;
	/// <summary>
	/// First child of this object, taken in Start; its axes set the directions of middle-mouse and
	/// keyboard panning.
	/// </summary>
	private GameObject RotationCheck;
	/// <summary>
	/// Resolved with Type.GetType on every rotation step, so a type outside the calling assembly
	/// needs an assembly-qualified name.
	/// </summary>
	public string actionsReceiverTypeName = "Daltalia.Cameras.OrbitViewCameraMechanicImplementation";
	public string actionRotateLeftRightName = "RotateLeftRight";
	public string actionRotateUpDownName = "RotateUpDown";

	public float zoomDeadZone_Cm = 0.1f;
	public float zoomDeadZoneEachFingerCm = 0.1f;
	public float rotateDeadZoneCm = 0.01f;
	public float moveDeadZoneCm = 0.1f;
	public float moveDeadZoneEachFingerCm = 0.1f;
	/// <summary>
	/// During redetection the current mode's measure is raised to its dead zone and multiplied by
	/// this, so switching needs the other gesture to win clearly: a 20 px pan counts as 60 px, and
	/// a pinch must change by more than that.
	/// </summary>
	public float currentActionWeightMult = 3f;
	/// <summary>
	/// Seconds of real time after a mode change during which autodetection is skipped, which stops
	/// the mode flickering between gestures.
	/// </summary>
	public float timeBetweenActionChangeAndAutodetect = 0.3f;
	/// <summary>
	/// Zoom scale grows with distance: the finger travel in cm is multiplied by (0.5 + fraction of
	/// the zoom range) times this, giving 4 at MinDistance and 12 at MaxDistance.
	/// </summary>
	public float zoomDistanceDependentMult = 8f;
	/// <summary>
	/// When a pinch would pass a distance limit, the target is pushed along the camera's forward
	/// axis instead; this divides that push at the near limit and multiplies it at the far limit.
	/// </summary>
	public float zoomLimitMoveSpeedMult = 8f;
	
	/// <summary>
	/// When false, any two or more fingers go straight into MoveAndZoom without gesture
	/// classification.
	/// </summary>
	public bool separateMoveAndZoom = true;
	public string WeaponSceneLocation = "SceneRoot/Art/Weapon";
	/// <summary>
	/// In InitMove, when no collider gives a distance, chooses between the renderer bounds centre
	/// and a plane intersection.
	/// </summary>
	private bool moveUseBoundsMidIfTraceFail = true;

	/// <summary>
	/// Snapshots taken by InitMove and InitZoom at a mode change; pan and zoom are measured against
	/// these as totals, not per event.
	/// </summary>
	private Vector2 startMoveMidPosition;
	private Vector3 startMoveCameraTarget;
	private float startMoveTargetDistance;
	private float startZoomDistance;
	private float startZoomFingerDistance;
	private float lastZoomFingerDistance;
	/// <summary>
	/// When false, a pinch where either finger's distance from the midpoint is unchanged is not
	/// accepted as zoom.
	/// </summary>
	private bool isSingleFingerZoomAllowed;
	private float lastModeChangeTime;
	/// <summary>
	/// Active fingers by finger id, added on Began or first use and removed on Ended.
	/// </summary>
	private Dictionary<int, TouchParameters> touches = new Dictionary<int, TouchParameters>();
	/// <summary>
	/// Reverse map of the fingers that drive the current mode; cleared by every mode change and
	/// refilled by SetControlMode.
	/// </summary>
	private Dictionary<TouchParameters, int> usedTouches = new Dictionary<TouchParameters, int>();
	/// <summary>
	/// Zero x means the DPI has not been read yet; ScreenDPI fills it on first use.
	/// </summary>
	private Vector2 screenDPI = Vector2.zero;
	private GameObject targetPrefab;
	private GameObject targetObject;
	private CameraControlMode controlMode;
	private GameObject weaponFolder;
	public bool allowActionRedetection;

	/// <summary>
	/// Rotate is driven by one finger; Move, Zoom and MoveAndZoom each read two.
	/// </summary>
	private enum CameraControlMode
	{
		Idle,
		Move,
		Zoom,
		Rotate,
		MoveAndZoom
	}

	private void Start()
	{
		orbitViewCamera = GetComponent<OrbitViewCamera>();
		// Expects this object to have at least one child.
		RotationCheck = transform.ChildrenAsList()[0].gameObject;
	}
	private void OnEnable()
	{
		// The casts choose which event interface is registered, because the class implements both
		// the mouse and the touch targets.
		inputSystem.Subscribe((Daltalia.Input.Mouse.EventTarget)this);
		inputSystem.Subscribe((EventTarget)this);
		actionManager.Subscribe(this);
	}
    private void OnDisable()
    {
		inputSystem.UnsubscribeAll(this);
		actionManager.Unsubscribe(this);
	}

	public void HandleEvent(Daltalia.Input.Mouse.Event ev) {
		// Only a move with exactly the middle button reported pressed pans; each such event shifts
		// the target by the same fixed step along RotationCheck's up and right axes, whatever the
		// mouse delta.
		if(ev.EventType == Daltalia.Input.Mouse.EventType.MouseMove) {
			if ((ev.PressedButtons == Daltalia.Input.Mouse.Button.Mid) ) {
				Vector3 moveVec = new Vector3(0, 0.25f, -0.5f);
				Vector3 resVec = Vector3.zero;
				resVec = RotationCheck.transform.up * moveVec.z + RotationCheck.transform.right * moveVec.y;

				Vector3 currentTarget = orbitViewCamera.Target;
				orbitViewCamera.Target = currentTarget + resVec;			
				ev.MarkHandled();
			}
		}
	}

    #region Utils
    /// <summary>
    /// Resolves the receiver type by name, finds the named action on it and invokes it with the
    /// value; a missing type or action logs an error and sends nothing.
    /// </summary>
    public void CallActionWithFloatParam(String typeName, String actionName, float value)
	{
		var type = Type.GetType(typeName);
		if (type == null)
		{
			Debug.LogError(String.Format("Type [{0}] not found, while looking for action [{1}]", typeName, actionName));
			return;
		}
		var action = actionsManager.FindAction(type, actionName);
		if (action == null)
		{
			Debug.LogError(
				String.Format("Action [{0}] inside type [{1}] not found", actionName, typeName));
			return;
		}
		action.Invoke(value);
	}

    private GameObject TargetPrefab
    {
        get
        {
            // While the resource is missing, the load is retried on each access.
            if (targetPrefab == null)
                // Cache prefab
                targetPrefab = Resources.Load<GameObject>("OrbitViewTarget");
            return targetPrefab;
        }
    }

    private GameObject TargetObject
    {
        get
        {
            // Instantiated once from the prefab; stays null if the prefab cannot be loaded.
            if (targetObject == null)
            {
                GameObject prefab = TargetPrefab;
                if (prefab != null)
                    targetObject = Instantiate(prefab);
            }
            return targetObject;
        }
    }
	private CameraControlMode ControlMode
	{
		get
		{
			return controlMode;
		}
		set
		{
			// Reassigning the same mode returns early, so the fingers' start positions and the
			// move and zoom snapshots are kept.
			if (controlMode == value)
				return;
			// Rebases the fingers that drove the old mode to where they are now, so the next
			// gesture and the dead-zone checks measure only new motion.
			foreach (var i in usedTouches)
				i.Key.LastProcessedPosition = i.Key.StartPosition = i.Key.Position;
			usedTouches.Clear();
			controlMode = value;
			switch (controlMode)
			{
				case CameraControlMode.Zoom:
					InitZoom();
					break;
				case CameraControlMode.Move:
					InitMove();
					break;
				case CameraControlMode.MoveAndZoom:
					InitMove();
					InitZoom();
					break;
			}
			// Starts the cooldown that HandleEvent checks before autodetecting again.
			lastModeChangeTime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Needs at least two entries in touches. Also called from ProcessZoom at a distance limit to
	/// rebase the pinch on the current spacing.
	/// </summary>
	private void InitZoom()
	{
		List<TouchParameters> tps = touches.Values.ToList();
		startZoomDistance = orbitViewCamera.CameraMechanic.Distance;
		startZoomFingerDistance = Vector2.Distance(tps[0].Position, tps[1].Position);
		lastZoomFingerDistance = startZoomFingerDistance;
	}

	private GameObject WeaponFolder
	{
		get
		{
			// While the object is not found, the search and the error log repeat on each access.
			if (weaponFolder == null)
			{
				weaponFolder = GameObject.Find(WeaponSceneLocation);
				if (weaponFolder == null)
				{
					Debug.LogError(String.Format("Scene path not foound. [{0}]", WeaponSceneLocation));
				}
			}
			return weaponFolder;
		}
	}

	/// <summary>
	/// True when b is a itself or any ancestor of a, found by walking up the parent chain.
	/// </summary>
	private static bool TransformHasParent(Transform a, Transform b)
	{
		while (a != null)
		{
			if (a == b)
				return true;
			a = a.parent;
		}
		return false;
	}

	/// <summary>
	/// Starts from a zero-size Bounds at the world origin and grows it to enclose each child
	/// renderer; with no renderers the result stays that point.
	/// </summary>
	private Bounds GetBoundsForMeshRenderers(GameObject obj)
	{
		var mrs = obj.GetComponentsInChildren<MeshRenderer>();
		Bounds result = new Bounds();
		foreach (var i in mrs)
			result.Encapsulate(i.bounds);
		return result;
	}

	/// <summary>
	/// Uses each child collider's axis-aligned bounds, not its exact shape, and keeps the point
	/// nearest targetPoint; returns false, with closestPoint at zero, when there are no colliders.
	/// </summary>
	private bool GetNearestPoint(GameObject targetGo, Vector3 targetPoint, out Vector3 closestPoint)
	{
		var cs = targetGo.GetComponentsInChildren<Collider>();
		closestPoint = Vector3.zero;
		bool hasClosest = false;
		foreach (var i in cs)
		{
			var point = i.ClosestPointOnBounds(targetPoint);
			if (!hasClosest || Vector3.Distance(closestPoint, targetPoint) > Vector3.Distance(point, targetPoint))
			{
				closestPoint = point;
				hasClosest = true;
			}
		}
		return hasClosest;
	}

	#endregion

	#region Init

	/// <summary>
	/// Needs two entries in touches. Sets the depth at which finger pan is mapped to world units:
	/// the nearest ray hit on the object at WeaponSceneLocation, or failing that a distance from
	/// its colliders or renderer bounds, or the camera's orbit distance.
	/// </summary>
	private void InitMove()
	{
		List<TouchParameters> tps = touches.Values.ToList();
		startMoveMidPosition = (tps[0].Position + tps[1].Position) * 0.5f;
		startMoveCameraTarget = orbitViewCamera.Target;
		var cameraData = orbitViewCamera.CameraMechanic;
		startMoveTargetDistance = cameraData.Distance;

		//find distance to the target object
		var cam = orbitViewCamera.FindComponent<Camera>();
		var ray = cam.ScreenPointToRay(startMoveMidPosition);
		// RaycastAll returns hits in no set order, so they are sorted to make the first match
		// below the target object the nearest.
		var hits = Physics.RaycastAll(ray).OrderBy(h => h.distance).ToList();
		RaycastHit? weaponHit = null;
		var weaponObject = WeaponFolder;
		if (weaponObject == null)
		{
			Debug.LogError("Moving parameters will be incorrect");
		}
		else
		{
			foreach (var i in hits)
			{
				if (TransformHasParent(i.transform, weaponObject.transform))
				{
					weaponHit = i;
					break;
				}
			}
			if (weaponHit != null)
			{
				// Only the ray-hit distance is clamped to the camera's distance limits; the
				// fallbacks below are not.
				startMoveTargetDistance = weaponHit.Value.distance;
				if (startMoveTargetDistance < cameraData.MinDistance)
					startMoveTargetDistance = cameraData.MinDistance;
				if (startMoveTargetDistance > cameraData.MaxDistance)
					startMoveTargetDistance = cameraData.MaxDistance;
			}
			else
			{
				Vector3 closestPoint;
				if (GetNearestPoint(weaponObject, cam.transform.position, out closestPoint))
				{
					startMoveTargetDistance = Vector3.Distance(closestPoint, cam.transform.position);
				}
				else
				{
					Bounds bounds = GetBoundsForMeshRenderers(weaponObject);
					if (moveUseBoundsMidIfTraceFail)
					{
						startMoveTargetDistance = Vector3.Distance(bounds.center, cam.transform.position);
					}
					else
					{
						Vector3 boundMidToMe = bounds.ClosestPoint(cam.transform.position);
						// Plane facing the camera's right axis through the bounds point nearest
						// the camera; the ray's distance to it becomes the pan depth.
						Plane v = new Plane(cam.transform.right, boundMidToMe);
						float dist;
						if (v.Raycast(ray, out dist))
						{
							startMoveTargetDistance = dist;
						}
						else
						{
							startMoveTargetDistance = Vector3.Distance(bounds.center, cam.transform.position);
							Debug.LogWarning("Move distance can be incorrect");
						}
					}
				}
			}
		}
		// Keeps the depth positive so ScreenToWorldPoint in ProcessMoveImpl gets a usable plane
		// distance.
		if (startMoveTargetDistance <= 0.01f)
			startMoveTargetDistance = 0.01f;
	}

#endregion

	#region Event processing and handling

	private TouchParameters GetTouch(int id)
	{
		TouchParameters par;
		// A finger seen for the first time in a Moved or Stationary event still gets an entry.
		if (!touches.TryGetValue(id, out par))
		{
			par = new TouchParameters();
			touches[id] = par;
		}
		return par;
	}

	private Vector2 ScreenDPI
	{
		get
		{
			// Reads xdpi and ydpi from the Android display metrics; a zero value or any exception
			// falls back to Screen.dpi. If both sources give zero, the lookup repeats on each
			// access.
			if (screenDPI.x <= 0)
			{					
				try
				{
					
					AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

					AndroidJavaObject DisplayMetrics = new AndroidJavaObject("android.util.DisplayMetrics");
					activity.Call<AndroidJavaObject>("getWindowManager").Call<AndroidJavaObject>("getDefaultDisplay").Call("getMetrics", DisplayMetrics);

					screenDPI.x = DisplayMetrics.Get<float>("xdpi");
					screenDPI.y = DisplayMetrics.Get<float>("ydpi");
					if (screenDPI.x <= 0)
						screenDPI.x = UnityEngine.Screen.dpi;
					if (screenDPI.y <= 0)
						screenDPI.y = UnityEngine.Screen.dpi;
				}
				catch(Exception e)
				{
					screenDPI.x = UnityEngine.Screen.dpi;
					screenDPI.y = UnityEngine.Screen.dpi;
				
					Debug.LogError(String.Format("Can't get extended dpi information, using default. {0}", e.Message));
				}
			}
			return screenDPI;
		}
	} 
	
	private float ScreenDPIAverage
	{
		get
		{
			// Mean of both axes, used for direction-free distances such as finger spacing.
			return (ScreenDPI.x + ScreenDPI.y) * 0.5f;
		}
	}

	/// <summary>
	/// Projects the screen's corners onto a plane at startMoveTargetDistance, so each corner
	/// difference is the world vector spanning the screen at that depth; the target is offset by
	/// the fraction of the screen moved. With a 1000 px screen spanning 2 m and a 250 px delta, the
	/// target moves 0.5 m at speed 1.
	/// </summary>
	private void ProcessMoveImpl(Vector2 moveDeltaPixels)
	{
		Camera cam = orbitViewCamera.FindComponent<Camera>();

		var screenSize = new Vector2(Screen.width, Screen.height);
		var toWorldStart = cam.ScreenToWorldPoint(new Vector3(0, 0, startMoveTargetDistance));
		var toWorldFromRightCorner = cam.ScreenToWorldPoint(new Vector3(screenSize.x, 0, startMoveTargetDistance));
		// Screen y grows upward, so (0, height) is the top-left corner.
		var toWorldFromDownCorner = cam.ScreenToWorldPoint(new Vector3(0, screenSize.y, startMoveTargetDistance));
	
		orbitViewCamera.Target = startMoveCameraTarget + (toWorldFromRightCorner - toWorldStart) * (moveDeltaPixels.x / Screen.width * movementSpeed) + (toWorldFromDownCorner - toWorldStart) * (moveDeltaPixels.y / Screen.height * movementSpeed);
	}

	private void ProcessMove(TouchParameters[] usedTouchesArray)
	{
		var currentMid = (usedTouchesArray[0].Position + usedTouchesArray[1].Position) * 0.5f;
		// Start minus current, so the target moves opposite to the fingers' midpoint.
		var dif = startMoveMidPosition - currentMid;
		if (Mathf.Approximately(dif.x, 0) && Mathf.Approximately(dif.y, 0))
			return;
		
		ProcessMoveImpl(dif);
	}

	private void ProcessZoom(TouchParameters[] usedTouchesArray)
	{
		var camData = orbitViewCamera.CameraMechanic;
		var fingerDistance = Vector2.Distance(usedTouchesArray[0].Position, usedTouchesArray[1].Position);
		// Positive when the fingers spread, which lowers the distance. At 320 dpi and the middle
		// of the range, a 160 px spread is 0.5 in, 1.27 cm, times 8, so the distance drops by
		// 10.16.
		float frigerDistanceDif = fingerDistance - startZoomFingerDistance;		
		float zoomDifPartOfFullZoomRange = (camData.Distance - camData.MinDistance) / (camData.MaxDistance - camData.MinDistance);

		float dif = frigerDistanceDif / ScreenDPIAverage * InchToCM * ((0.5f + zoomDifPartOfFullZoomRange) * zoomDistanceDependentMult);
		var newDistance = startZoomDistance - dif;
		// Past a limit the distance is left alone and the target slides along the camera's forward
		// axis by this event's spacing change only; InitZoom then rebases so the pinch goes on
		// from the current state.
		if (newDistance < camData.MinDistance)
		{
			Camera cam = orbitViewCamera.FindComponent<Camera>();
			float frigerDistanceDif2 = fingerDistance - lastZoomFingerDistance;
			float dif2 = frigerDistanceDif2 / ScreenDPIAverage * InchToCM * ((0.5f + zoomDifPartOfFullZoomRange) * zoomDistanceDependentMult);
			orbitViewCamera.Target += cam.transform.forward * dif2 / zoomLimitMoveSpeedMult * movementSpeed;			
			InitZoom();
		}
		else if (newDistance > camData.MaxDistance)
		{
			Camera cam = orbitViewCamera.FindComponent<Camera>();
			float frigerDistanceDif2 = fingerDistance - lastZoomFingerDistance;
			float dif2 = frigerDistanceDif2 / ScreenDPIAverage * InchToCM * ((0.5f + zoomDifPartOfFullZoomRange) * zoomDistanceDependentMult);
			orbitViewCamera.Target -= cam.transform.forward * dif2 * zoomLimitMoveSpeedMult * movementSpeed;
			InitZoom();
		}
		else
		{
			camData.Distance = newDistance;
		}
		
		// Tracks the previous spacing so the limit branches use a per-event delta.
		lastZoomFingerDistance = fingerDistance;
	}

	private void ProcessRotate(TouchParameters[] usedTouchesArray)
	{
		// Rotation is incremental: only the motion since the last processed position is sent, and
		// that position is advanced at once. At 320 dpi, 64 px is 0.2 in, 0.508 cm, which sends
		// 6.35.
		var res = (usedTouchesArray[0].Position - usedTouchesArray[0].LastProcessedPosition);
		usedTouchesArray[0].LastProcessedPosition = usedTouchesArray[0].Position;
		Vector2 deltaSize = new Vector2(res.x / ScreenDPI.x, res.y / ScreenDPI.y) * InchToCM * rotationSpeedPerCm;
		
		if (!Mathf.Approximately(deltaSize.x, 0))
			CallActionWithFloatParam(actionsReceiverTypeName, actionRotateLeftRightName, deltaSize.x);
		if (!Mathf.Approximately(deltaSize.y, 0))
			CallActionWithFloatParam(actionsReceiverTypeName, actionRotateUpDownName, deltaSize.y);
	}

	void Update()
	{
		if(targetObject != null && orbitViewCamera != null) {
			// Keeps the marker object, if one was created, at the camera target.
			targetObject.transform.position = orbitViewCamera.Target;
		}
	}

	private void ProcessActions()
	{
		if (ControlMode == CameraControlMode.Idle)
			return;
		// Rotate reads only the first entry; the other modes read two.
		var usedTouchesArray = usedTouches.Keys.ToArray();
		switch (ControlMode)
		{
			case CameraControlMode.Rotate:
				ProcessRotate(usedTouchesArray);
				break;
			case CameraControlMode.Move:
				ProcessMove(usedTouchesArray);
				break;
			case CameraControlMode.Zoom:
				ProcessZoom(usedTouchesArray);
				break;
			case CameraControlMode.MoveAndZoom:
				ProcessMove(usedTouchesArray);
				ProcessZoom(usedTouchesArray);
				break;
		}
	}

	/// <summary>
	/// Compares two measures on the first two fingers: the larger axis of the midpoint's travel for
	/// panning and the change in finger spacing for zooming, both since the fingers' start
	/// positions. Returns true only when it set a mode.
	/// </summary>
	private bool AutodetectAction2OrMoreFingers(Event ev)
	{
		List<TouchParameters> tps = touches.Values.ToList();

		Vector2 startMidPosition = (tps[0].StartPosition + tps[1].StartPosition) * 0.5f;
		Vector2 curMidPosition = (tps[0].Position + tps[1].Position) * 0.5f;

		Vector2 actionDpiMoveDistanceDif = curMidPosition - startMidPosition;

		Vector2 moveDeadZone_Pixels = new Vector2(moveDeadZoneCm * CmToInchConversionMult * ScreenDPI.x, moveDeadZoneCm * CmToInchConversionMult * ScreenDPI.y);
		Vector2 moveDeadZoneEachFinger_Pixels = new Vector2(moveDeadZoneEachFingerCm * CmToInchConversionMult * ScreenDPI.x, moveDeadZoneEachFingerCm * CmToInchConversionMult * ScreenDPI.y);

		float zoomStartFingerDistance = Vector2.Distance(tps[0].StartPosition, tps[1].StartPosition);
		float zoomCurrentFingerDistance = Vector2.Distance(tps[0].Position, tps[1].Position);

		float zoomFingerDistanceDif = zoomCurrentFingerDistance - zoomStartFingerDistance;
		float zoomDeadZone = zoomDeadZone_Cm * CmToInchConversionMult * ScreenDPIAverage;
		float zoomDeadZoneEachFinger_Pixels = zoomDeadZoneEachFingerCm * CmToInchConversionMult * ScreenDPIAverage;

		float absActionDpiMove = Mathf.Max(Mathf.Abs(actionDpiMoveDistanceDif.x), Mathf.Abs(actionDpiMoveDistanceDif.y));
		float absZoomFingerDif = Mathf.Abs(zoomFingerDistanceDif);
		switch (ControlMode)
		{
			case CameraControlMode.Move:
				// With redetection off, an active Move or Zoom is kept until it ends.
				if (!allowActionRedetection)
					return false;
				float possibleMoveDeadZone = Mathf.Max(moveDeadZone_Pixels.x, moveDeadZone_Pixels.y);
				if (absActionDpiMove < possibleMoveDeadZone)
					absActionDpiMove = possibleMoveDeadZone;
				absActionDpiMove *= currentActionWeightMult;
				break;
			case CameraControlMode.Zoom:
				if (!allowActionRedetection)
					return false;
				if (absZoomFingerDif < zoomDeadZone)
					absZoomFingerDif = zoomDeadZone;
				absZoomFingerDif *= currentActionWeightMult;
				break;
		}

		// LastProcessedPosition moves only in ProcessRotate and at mode changes, so for two
		// fingers these deltas cover motion since the last mode change or touch start.
		Vector2 difFromLastProcessedFinger0 = tps[0].Position - tps[0].LastProcessedPosition;
		Vector2 difFromLastProcessedFinger1 = tps[1].Position - tps[1].LastProcessedPosition;

		float absDXDYFinger0 = Mathf.Abs(difFromLastProcessedFinger0.x) + Mathf.Abs(difFromLastProcessedFinger0.y);
		float absDXDYFinger1 = Mathf.Abs(difFromLastProcessedFinger1.x) + Mathf.Abs(difFromLastProcessedFinger1.y);

		CameraControlMode preferredMode = absActionDpiMove > absZoomFingerDif ? CameraControlMode.Move : CameraControlMode.Zoom;

		switch (preferredMode)
		{
			case CameraControlMode.Zoom:
				// Zoom needs the spacing change past the dead zone and both fingers moving the
				// same way relative to the midpoint, both out or both in.
				if (!Mathf.Approximately(zoomDeadZone, 0) && Mathf.Abs(zoomFingerDistanceDif) <= zoomDeadZone)
					break;
				var midStart0 = Vector2.Distance(startMidPosition, tps[0].StartPosition);
				var midStart1 = Vector2.Distance(startMidPosition, tps[1].StartPosition);

				var midCurrent0 = Vector2.Distance(curMidPosition, tps[0].Position);
				var midCurrent1 = Vector2.Distance(curMidPosition, tps[1].Position);
				if (!(Mathf.Approximately(midCurrent0 - midStart0, 0) || Mathf.Approximately(midCurrent1 - midStart1, 0)))
				{
					if (Mathf.Sign(midCurrent0 - midStart0) != Mathf.Sign(midCurrent1 - midStart1))
						break;
				}
				else if (!isSingleFingerZoomAllowed)
				{
					break;
				}
				// Each finger's movement is half the absolute sum of its signed x and y deltas,
				// and both must reach the per-finger dead zone.
				if (!Mathf.Approximately(zoomDeadZoneEachFinger_Pixels, 0) && (Mathf.Abs(difFromLastProcessedFinger0.x + difFromLastProcessedFinger0.y) * 0.5f < zoomDeadZoneEachFinger_Pixels || Mathf.Abs(difFromLastProcessedFinger1.x + difFromLastProcessedFinger1.y) * 0.5f < zoomDeadZoneEachFinger_Pixels))
					break;
				SetControlMode(CameraControlMode.Zoom, 2);
				return true;

			case CameraControlMode.Move:
				if (Mathf.Abs(actionDpiMoveDistanceDif.x) <= moveDeadZone_Pixels.x && Mathf.Abs(actionDpiMoveDistanceDif.y) <= moveDeadZone_Pixels.y)
					break;
				// Both fingers must move the same way on each axis; Mathf.Sign gives 1 for zero,
				// so an axis with no motion counts as positive.
				if (Mathf.Sign(difFromLastProcessedFinger0.x) != Mathf.Sign(difFromLastProcessedFinger1.x) || Mathf.Sign(difFromLastProcessedFinger0.y) != Mathf.Sign(difFromLastProcessedFinger1.y))
					break;
				// Finger 0 is checked against the x per-finger dead zone and finger 1 against the
				// y one.
				if (!Mathf.Approximately(moveDeadZoneEachFinger_Pixels.x, 0) && Mathf.Abs(difFromLastProcessedFinger0.x + difFromLastProcessedFinger0.y) * 0.5f < moveDeadZoneEachFinger_Pixels.x)
					break;
				if (!Mathf.Approximately(moveDeadZoneEachFinger_Pixels.y, 0) && Mathf.Abs(difFromLastProcessedFinger1.x + difFromLastProcessedFinger1.y) * 0.5f < moveDeadZoneEachFinger_Pixels.y)
					break;
				// Neither finger may move less than half as much as the other: totals of 40 and 15
				// give a minimum of 20 and reject the pan.
				var minFingerMove = Mathf.Max(absDXDYFinger0, absDXDYFinger1) * 0.5f;
				if (absDXDYFinger0 < minFingerMove || absDXDYFinger1 < minFingerMove)
					break;
				SetControlMode(CameraControlMode.Move, 2);
				return true;
		}
		return false;
	}

	private void AutodetectAction(Event ev)
	{
		switch (touches.Count)
		{
			case 0:
				ControlMode = CameraControlMode.Idle;
				break;
			case 1:
				// A running rotation continues; leaving a two-finger mode with one finger goes to
				// Idle first, so Rotate needs another detection pass.
				if (ControlMode == CameraControlMode.Rotate)
					break;
				if (ControlMode != CameraControlMode.Idle)
				{
					ControlMode = CameraControlMode.Idle;
					break;
				}
				List<TouchParameters> tps = touches.Values.ToList();

				// Rotation starts once the finger has moved past this distance from where it
				// began, about 1.26 px for 0.01 cm at 320 dpi.
				float rotateDeadZone = rotateDeadZoneCm * CmToInchConversionMult * ScreenDPIAverage;
				float rotateCurrentDistanceDif = Vector2.Distance(tps[0].StartPosition, tps[0].Position);
				if (rotateCurrentDistanceDif < rotateDeadZone)
				{
					ControlMode = CameraControlMode.Idle;
					break;
				}
				SetControlMode(CameraControlMode.Rotate, 1);
				break;
			default:
				if (separateMoveAndZoom)
				{
					AutodetectAction2OrMoreFingers(ev);
				}
				else
				{
					SetControlMode(CameraControlMode.MoveAndZoom, 2);
					break;
				}
				break;
		}
	}

	/// <summary>
	/// Assigns the mode first, since the setter clears usedTouches, then marks the first usePoints
	/// fingers in touches as used: with 2, the loop adds two entries and stops at the third.
	/// </summary>
	private void SetControlMode(CameraControlMode controlMode, int usePoints)
	{
		if (usePoints > touches.Count)
		{
			Debug.LogError(String.Format("Cant switch to [{0}], cause of points count lesser that expected", controlMode));
			ControlMode = CameraControlMode.Idle;
			return;
		}
		ControlMode = controlMode;
		foreach (var i in touches)
		{
			if (--usePoints < 0)
				break;
			usedTouches[i.Value] = i.Key;
		}
	}

	private void ProcessData(Event ev)
	{
		TouchParameters par;
		switch (ev.Touch.Phase)
		{
			case Phase.Began:
				// A new finger interrupts any gesture; the mode change also restarts the
				// autodetect cooldown.
				ControlMode = CameraControlMode.Idle;
				par = GetTouch(ev.Touch.FingerId);
				par.PrevPosition = par.StartPosition = par.LastProcessedPosition = par.Position = ev.Touch.Position;
				break;
			case Phase.Moved:
				par = GetTouch(ev.Touch.FingerId);
				par.PrevPosition = par.Position;
				par.Position = ev.Touch.Position;
				break;
			case Phase.Stationary:
				par = GetTouch(ev.Touch.FingerId);
				par.PrevPosition = par.Position;
				par.Position = ev.Touch.Position;
				break;
			case Phase.Ended:
				TouchParameters pa;
				if (!touches.TryGetValue(ev.Touch.FingerId, out pa))
				{
					Debug.LogError(String.Format("Can't find touch id {0}", ev.Touch.FingerId));
				}
				else {
				touches.Remove(ev.Touch.FingerId);
				// Lifting a finger that drives the current mode ends that mode.
				if (usedTouches.Remove(pa))
					ControlMode = CameraControlMode.Idle;
				ev.MarkHandled();
				}
				break;
		}
		// Events from fingers that drive the current mode are marked handled.
		if (usedTouches.ContainsValue(ev.Touch.FingerId))
			ev.MarkHandled();
	}

	#endregion

	#region Handler

	/// <summary>
	/// Order matters: finger state is updated first, the mode is re-evaluated only after the
	/// cooldown, and the current mode is then applied with the new positions.
	/// </summary>
	public void HandleEvent(Event ev)
	{
		ProcessData(ev);
		if (Time.realtimeSinceStartup - lastModeChangeTime > timeBetweenActionChangeAndAutodetect)
			AutodetectAction(ev);
		ProcessActions();
	}

	#endregion

	/// <summary>
	/// The value pans along RotationCheck's forward axis.
	/// </summary>
	[ActionHandler]
	public void MoveVertical(float value)
	{
		MoveHandle(Vector3.right * value);
	}
	/// <summary>
	/// The value pans along RotationCheck's right axis.
	/// </summary>
	[ActionHandler]
	public void MoveHorizontal(float value)
	{
		MoveHandle(Vector3.up * value);
	}

	/// <summary>
	/// Scaled by frame time, a fixed 7 and KeyboardSensivity; x goes along RotationCheck's forward
	/// axis, y along its right axis, and z is ignored. A value of 1 at 0.02 s per frame moves 0.14
	/// units times the sensitivity.
	/// </summary>
	private void MoveHandle(Vector3 moveVec) {
		moveVec *= Time.deltaTime;
		moveVec *= 7;
		Vector3 resVec = Vector3.zero;
		resVec = RotationCheck.transform.forward * moveVec.x + RotationCheck.transform.right * moveVec.y;

		Vector3 currentTarget = orbitViewCamera.Target;
		orbitViewCamera.Target = currentTarget + resVec * KeyboardSensivity;
	}

}
