/*
 * Moves an object, or the player when isPlayer is set, to a marker or along a BezierPath, either
 * over time through a SYSAZAMoveable or by snapping it in place. The first Run call resolves the
 * target and the mover, starts the movement and sets isRunning. Later calls poll tMover.isMoving
 * when willWait is set, then remove a mover this action added. On the player's exit paths,
 * free-aim lock is released only if it was off before the action locked it.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSYSAZATeleport : Action
{
    /// <summary>
    /// Used only when isAssetFile is set, resolved through ConstantID because an asset cannot hold
    /// scene object references.
    /// </summary>
    public int obToMoveID;
    public int markerID;
    public bool isPlayer;
    public GameObject obToMove;
    public bool isPath;
    public Marker teleporter;
    /// <summary>
    /// Working target for the move, taken from teleporter or, in an asset file, from the markerID
    /// lookup.
    /// </summary>
    Transform teleporterTransform;
    public bool shouldFreeAimLock = true;
    public BezierPath path;
    public BezierPath.EaseType easing;
    public BezierPath.Direction direction;
    public bool sameElevation;
    public float transitionTime;
    public bool copyRotation;
    public bool onlyRotate;
    public bool faceTarget;
    public Transform lookAtTarget;
    public AnimationCurve curve = new AnimationCurve();
    /// <summary>
    /// True only when this action added the SYSAZAMoveable itself, so that a waited move can destroy
    /// it once it stops.
    /// </summary>
    bool hasAddedComponent;
    /// <summary>
    /// Free-aim lock state from before this action, used so a lock that was already on stays on.
    /// </summary>
    bool wasLocked;
    SYSAZAMoveable tMover;

    public ActionSYSAZATeleport ()
    {
        this.isDisplayed = true;
        title = "SYSAZA: Teleport+";
    }

    override public float Run ()
    {
        if (!isRunning)
        {
            // Assigned first so that, in an asset file, a nonzero markerID can replace it, or null
            // it if the lookup fails.
            if (teleporter)
            {
                teleporterTransform = teleporter.transform;
            }

            if (isAssetFile)
            {
                Debug.Log("is asset file");

                if (obToMoveID != 0)
                {
                    ConstantID constantID = Serializer.returnComponent<ConstantID>(obToMoveID);
                    if (constantID != null)
                        obToMove = constantID.gameObject;
                    else
                        obToMove = null;
                }

                if (markerID != 0)
                {
                    ConstantID constantID = Serializer.returnComponent<ConstantID>(markerID);
                    if (constantID != null)
                        teleporterTransform = constantID.transform;
                    else
                        teleporterTransform = null;
                }
            }

            if (isPlayer)
            {
                // The player is found by its "Player" tag, replacing any obToMove set in the
                // inspector.
                obToMove = GameObject.FindWithTag("Player");
                if (shouldFreeAimLock)
                {
                    wasLocked = KickStarter.playerInput.freeAimLock;
                    KickStarter.playerInput.SetFreeAimLock(true);
               }

            }

            if (obToMove == null)
            {
                Debug.Log("Object to Move Not Set for: " + this.name);
            }

            // A negative transitionTime skips the mover entirely, and the object is snapped in
            // place further down. Zero still starts a mover before the snap.
            if (transitionTime >= 0f && obToMove != null)
            {
                tMover = obToMove.GetComponent<SYSAZAMoveable>();
                if (tMover == null)
                {
                    tMover = obToMove.AddComponent<SYSAZAMoveable>();
                    if (tMover != null)
                    {
                        hasAddedComponent = true;
                    }
                }

                // With faceTarget, a player moves along the path or toward the marker with facing
                // turned on. A Char turns once to the marker's forward direction and then
                // translates.
                if (faceTarget)
                {
                    if (isPlayer)
                    {
                        if (path)
                        {
                            tMover.Move(path, transitionTime, easing, direction, curve);
                        }
                        else
                        {
                            Debug.Log("Teleporter Move Player FaceTarget: " + teleporterTransform);
                            tMover.Move(teleporterTransform, teleporterTransform.eulerAngles, MoveMethod.Smooth, transitionTime, onlyRotate, faceTarget, easing);
                        }
                    }
                    else
                    {
                        Char c = obToMove.GetComponent<Char>();
                        if (c != null)
                        {
                            c.SetLookDirection(teleporterTransform.forward, false);
                            tMover.Move(teleporterTransform, MoveMethod.Smooth, transitionTime, TransformType.Translate);
                        }
                        else
                        {
                            Debug.Log("Teleporter Move Object FaceTarget: " + teleporterTransform);
                            tMover.Move(teleporterTransform, teleporterTransform.eulerAngles, MoveMethod.Smooth, transitionTime, onlyRotate, faceTarget, easing);
                        }
                    }

                    // lookAtTarget is passed to the mover only on the faceTarget branch.
                    if (lookAtTarget)
                    {
                        tMover.lookAtTarget = lookAtTarget;
                    }

                    isRunning = true;
                }
                else
                {
                    // copyRotation moves along the path with copy set to true, or passes the
                    // marker's rotation so the object ends up matching it.
                    if (copyRotation)
                    {
                        if (isPlayer)
                        {
                            if (path)
                            {
                                bool copy = true;
                                tMover.Move(path, transitionTime, easing, direction, copy, curve);
                            }
                            else
                            {
                                Debug.Log("Teleporter Move Player: " + teleporterTransform);
                                tMover.Move(teleporterTransform, teleporterTransform.eulerAngles, MoveMethod.Smooth, transitionTime, onlyRotate, false, easing);
                            }
                        }
                        else
                        {
                            Char c = obToMove.GetComponent<Char>();
                            if (c != null)
                            {
                                c.SetLookDirection(teleporterTransform.forward, false);
                                tMover.Move(teleporterTransform, MoveMethod.Smooth, transitionTime, TransformType.Translate);
                            }
                            else if (tMover != null)
                            {
                                if (path)
                                {
                                    bool copy = true;
                                    tMover.Move(path, transitionTime, easing, direction, copy, curve);
                                }
                                else
                                {
                                    Debug.Log("tMover.Move: " + teleporterTransform.position);
                                    tMover.Move(teleporterTransform.position, teleporterTransform.rotation, MoveMethod.Smooth, transitionTime);
                                }
                            }
                            else
                            {
                                Debug.Log("Tmover is null");
                                Debug.Break();
                            }
                        }
                        isRunning = true;
                    }
                    else
                    {
                        if (path)
                        {
                            bool copy = false;
                            tMover.Move(path, transitionTime, easing, direction, copy, curve);
                        }
                        else
                        {
                            // sameElevation writes the object's current height into the marker's
                            // own transform, so the marker stays moved after the action. A marker
                            // at (4,0,4) and an object at y 1.5 leave the marker at (4,1.5,4).
                            if (sameElevation)
                            {
                                Vector3 spot = teleporterTransform.position;
                                spot.y = tMover.transform.position.y;
                                teleporterTransform.position = spot;
                            }
                            tMover.Move(teleporterTransform, MoveMethod.Smooth, transitionTime, TransformType.Translate);
                        }
                        isRunning = true;
                    }
                }
            }
            // Set even when nothing was started, so the checks below run in this same call and
            // always end or pause the action.
            isRunning = true;
        }

        if (isRunning)
        {
            // Needs an object plus either a marker or a path; otherwise it logs, restores the lock
            // and ends.
            if ((teleporterTransform || path) && obToMove)
            {
                if (transitionTime > 0f)
                {
                    if (willWait)
                    {
                        // The waited move ends once the mover reports it has stopped.
                        if (!tMover.isMoving)
                        {
                            if (hasAddedComponent)
                            {
                                Object.Destroy(tMover);
                            }

                            if (isPlayer)
                            {
                                if (shouldFreeAimLock && !wasLocked)
                                {
                                    KickStarter.playerInput.SetFreeAimLock(false);
                                }
                            }

                            isRunning = false;
                            return 0f;
                        }
                        else
                        {
                            // While the mover is still moving, a transition shorter than
                            // defaultPauseTime is polled again after transitionTime. For example,
                            // a 0.05-second move is rechecked every 0.05 s; longer moves fall
                            // through to defaultPauseTime.
                            if (transitionTime < defaultPauseTime)
                            {
                                return transitionTime;
                            }
                        }
                    }
                    else
                    {
                        // Without willWait the action ends at once, and the mover finishes the
                        // movement on its own.
                        isRunning = false;
                        return 0f;
                    }
                }
                else
                {
                    // A transitionTime of zero or less snaps to the marker's position, or without a
                    // marker to the path's end, during the first call.
                    obToMove.transform.position = teleporterTransform ? teleporterTransform.position : path.LerpPosition(1f, direction);

                    if (copyRotation)
                    {
                        // A Char gets its look direction set and Halt called before the marker's
                        // (or the path end's) rotation is copied onto it.
                        Quaternion rotation = teleporterTransform ? teleporterTransform.rotation : path.LerpRotation(1f, direction);
                        Char c = obToMove.GetComponent<Char>();
                        if (c)
                        {
                            c.SetLookDirection(rotation * Vector3.forward, true);
                            c.Halt();
                        }
                        obToMove.transform.rotation = rotation;
                    }

                    if (isPlayer)
                    {
                        if (shouldFreeAimLock && !wasLocked)
                        {
                            KickStarter.playerInput.SetFreeAimLock(false);
                        }
                    }
                    isRunning = false;
                    return 0f;
                }
            }
            else
            {
                Debug.LogWarning("Tried to teleport but did not find object to move & teleporter");
                if (isPlayer)
                {
                    if (shouldFreeAimLock && !wasLocked)
                    {
                        KickStarter.playerInput.SetFreeAimLock(false);
                    }
                }
                isRunning = false;
                return 0f;
            }
        }
        // Reached while a waited move is still running and transitionTime is at least
        // defaultPauseTime; Run is called again after that delay.
        return defaultPauseTime;
    }
}
