using UnityEngine;

/// <summary>
/// The mission level's other cameras, in the yard east of the start (x 21..30, z -23..-5): a camera
/// volume with its camera, two player cameras the player looks at and picks with primary, and a
/// cinematic trigger with a two-shot cinematic. Also prints what the game camera follows and the
/// view Batman is in, as the player sees them.
/// </summary>
public static class MissionCameras
{
    static Transform followed;
    static GameObject shownBody;
    static bool viewKnown;
    static bool moving;

    public static void Build()
    {
        Engine.FrameEnded -= PrintCameras;
        Engine.FrameEnded += PrintCameras;
        followed = null;
        shownBody = null;
        viewKnown = false;
        moving = false;

        GameObject yardCamera = Editor.Object("YardCamera", (Transform)null, new Vector3(25.5f, 4f, -21f));
        GameObject volume = Editor.Object("YardCameraVolume", (Transform)null, new Vector3(25.5f, 3f, -14f));
        Editor.Box(volume, new Vector3(9f, 6f, 18f)).isTrigger = true;
        volume.AddComponent<CameraVolume>().Camera = yardCamera;

        AddPlayerCamera("YardPlayerCamera_1", new Vector3(29f, 4f, -8f));
        AddPlayerCamera("YardPlayerCamera_2", new Vector3(22f, 4f, -8f));
        Cinematic();
    }

    /// <summary>A camera spot the box cast along the player's view can find (above Batman's reach).</summary>
    static void AddPlayerCamera(string name, Vector3 position)
    {
        GameObject spot = Editor.Object(name, (Transform)null, position);
        spot.AddComponent<PlayerCamera>();
        Editor.Box(spot, new Vector3(1.5f, 1.5f, 1.5f)).isTrigger = true;
    }

    /// <summary>
    /// Two shots: the trigger's whimsy brings out the dolly, which glides west with the game camera
    /// on it; after 3 s its whimsy cuts to the close-up, which the game camera snaps to; 2 s later the
    /// close-up's whimsy puts the dolly away and ends the cinematic.
    /// </summary>
    static void Cinematic()
    {
        GameObject dolly = Editor.Object("CinematicDolly", (Transform)null, new Vector3(29.5f, 4f, -2f));
        dolly.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
        dolly.SetActive(false);
        FollowTarget glide = dolly.AddComponent<FollowTarget>();
        glide.target = Editor.Object("CinematicDollyEnd", (Transform)null, new Vector3(20f, 4f, -2f)).transform;
        Editor.Set(glide, "_moveSpeedRange", new FloatRange(1.5f, 1.5f));

        GameObject closeUp = Editor.Object("CinematicCloseUp", (Transform)null, new Vector3(26f, 2f, -10f));
        closeUp.SetActive(false);
        closeUp.AddComponent<GameObjectFollowerIntializer>();
        Shot(dolly, 3f, new WhimsyParameters { WhimsyEvent = WhimsyEventType.WhimsyTrigger, ObjectToEnable = closeUp });
        WhimsyParameters end = new WhimsyParameters { WhimsyEvent = WhimsyEventType.WhimsyTrigger, ObjectToDisable = dolly };
        Shot(closeUp, 2f, end);

        GameObject trigger = Editor.Object("CinematicTrigger", (Transform)null, new Vector3(28.5f, 0f, -6f));
        BoxCollider area = Editor.Box(trigger, new Vector3(2f, 2f, 2f));
        area.center = new Vector3(0f, 1f, 0f);
        area.isTrigger = true;
        CinematicMode cinematic = trigger.AddComponent<CinematicMode>();
        cinematic.CinematicCamera = dolly;
        cinematic.CinematicModeWhimsy = trigger.AddComponent<Whimsy>();
        cinematic.CinematicModeWhimsy.WhimsyParams.Add(new WhimsyParameters { WhimsyEvent = WhimsyEventType.OnGameplayTrigger, ObjectToEnable = dolly });
        Editor.On(end, "Event", cinematic.EndCinematicMode);
    }

    /// <summary>A shot's whimsy: what it does when its timer, started as the shot is shown, runs out.</summary>
    static void Shot(GameObject shot, float length, WhimsyParameters then)
    {
        Whimsy timer = shot.AddComponent<Whimsy>();
        timer.TimerLength = length;
        timer.WhimsyParams.Add(then);
    }

    /// <summary>
    /// "[camera] on X, yaw Y" when the game camera starts following another object; "[view] ..." when
    /// Batman's body changes (first person, third person, or none, as in a cinematic); "[walk] ..." when
    /// the third-person body starts or stops moving.
    /// </summary>
    static void PrintCameras()
    {
        BatmanController batman = Singleton<BatmanController>.Instance;
        if (batman == null || !batman.Intialized())
        {
            return;
        }
        Transform rig = Singleton<GameController>.Instance.gameCameraTransform;
        Transform dummy = rig.GetComponent<FollowDummy>().dummy;
        if (dummy != followed && dummy != null)
        {
            Engine.Print("camera", "on " + dummy.name + ", yaw " + Yaw(rig));
        }
        followed = dummy;

        GameObject first = batman.GetFirstPersonBatman();
        GameObject third = batman.GetThirdPersonBatman();
        GameObject body = third.activeInHierarchy ? third : first.activeInHierarchy ? first : null;
        if (!viewKnown || body != shownBody)
        {
            Engine.Print("view", body == null ? "no body" : (body == first ? "first person" : "third person") + " at " + body.transform.position + " facing " + Yaw(body.transform));
        }
        shownBody = body;
        viewKnown = true;

        bool walking = third.activeInHierarchy && batman.GetBatmanMoveComp().GetThirdPersonAnimator().GetBool("Moving");
        if (walking != moving)
        {
            Engine.Print("walk", walking ? "moving from " + third.transform.position : "stopped at " + third.transform.position);
        }
        moving = walking;
    }

    static string Yaw(Transform target)
    {
        return Mathf.Round(target.eulerAngles.y).ToString("0", System.Globalization.CultureInfo.InvariantCulture);
    }
}
