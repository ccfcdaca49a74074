/// <summary>
/// Decides which edit operations a selected scene object allows and keeps the placement data passed
/// in with it. The constructor reads a positional object array: slot 0 picks the kind and so a
/// Behaviour flag set, often cut down again in VR view; slot 1 is a position for textures and an
/// angle for the rest; slots 2, 3 and 6 are scale, size and style id; lights also read slots 4 and
/// 5.
/// </summary>
public class DecorAssetDetail
{
	public UnityEngine.GameObject Target;
	public Behaviour Behaviour;

	public DecorAssetDetail(UnityEngine.GameObject target, params object[] args)
	{
		Target = target;
		// Every slot is cast without a check, so a missing slot or a value of another type throws
		// here or below. A kind outside the branches keeps Behaviour at its default, apart from
		// Switch from slot 8.
		BehaviourTarget = (BehaviourTarget)args[0];
		if (BehaviourTarget == BehaviourTarget.DoorWindow)
		{
			Behaviour = Behaviour.Remove | Behaviour.Face | Behaviour.Mirroring | Behaviour.Replace | Behaviour.Copy | Behaviour.Switch;
			// VR view replaces the whole set rather than trimming it: doors and windows lose Face,
			// Mirroring and Copy but gain Rotate.
			if (CameraControl.Instance.CurrentView is CameraView.VRView)
				Behaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Replace | Behaviour.Switch;
		}
		else if (BehaviourTarget == BehaviourTarget.Texture)
		{
			Behaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Replace | Behaviour.Copy;
			// NameToLayer gives -1 for an unknown layer name, which no object layer equals, so the
			// texture then gets Paving.
			if (target.layer == UnityEngine.LayerMask.NameToLayer("DD"))
				Behaviour |= Behaviour.Modeling;
			else
				Behaviour |= Behaviour.Paving;
			if (CameraControl.Instance.CurrentView is CameraView.VRView)
				Behaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Replace;
		}
		else if (BehaviourTarget == BehaviourTarget.Object)
		{
			Behaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Mirroring | Behaviour.Replace | Behaviour.Copy;
			if (CameraControl.Instance.CurrentView is CameraView.VRView)
				Behaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Mirroring | Behaviour.Replace;
		}
		else if (BehaviourTarget == BehaviourTarget.Light)
		{
			Behaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Mirroring | Behaviour.Replace | Behaviour.Copy | Behaviour.Switch;
			if (CameraControl.Instance.CurrentView is CameraView.VRView)
				Behaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Replace | Behaviour.Switch;

			Lighting = (Lanvafen.MelvoVio.Models.Lighting)args[4];
			Lightings = HousePlanHelper.FindLightings((string)args[5]);
		}
		else if (BehaviourTarget == BehaviourTarget.Skirting)
		{
			Behaviour = Behaviour.Remove | Behaviour.Replace | Behaviour.Copy;
			if (CameraControl.Instance.CurrentView is CameraView.VRView)
				Behaviour = Behaviour.Remove | Behaviour.Replace;
		}
		else if (BehaviourTarget == BehaviourTarget.Group)
		{
			Behaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Mirroring | Behaviour.Copy | Behaviour.UnGroup;
		}
		else if (BehaviourTarget == BehaviourTarget.MultipleChoice)
		{
			Behaviour = Behaviour.Remove | Behaviour.Rotate | Behaviour.Mirroring | Behaviour.Copy | Behaviour.Group;
		}
		else if (BehaviourTarget == BehaviourTarget.Modeling)
		{
			Behaviour = Behaviour.Remove | Behaviour.Modeling;
		}

		// Runs after the VR narrowing, so a true slot 8 adds Switch in any view. Lights skip it
		// because both of their sets already hold Switch.
		if (args.Length >= 9 && args[8] != null && (bool)args[8]
			&& BehaviourTarget != BehaviourTarget.Light)
			Behaviour |= Behaviour.Switch;

		if (BehaviourTarget == BehaviourTarget.Texture)
		{
			Position = (UnityEngine.Vector3)args[1];
			Angle = Position.z;
		}
		else
		{
			// Unboxing needs an exact float, so a boxed int or double throws. Position keeps its
			// default zero vector for these kinds.
			Angle = (float)args[1];
		}

		Scale = (UnityEngine.Vector3)args[2];
		Size = (UnityEngine.Vector3)args[3];
		AssetStyleId = (string)args[6];
	}

	public string AssetStyleId { get; set; }

	public BehaviourTarget BehaviourTarget { get; set; }

	public UnityEngine.Vector3 Position { get; set; }

	public float Angle { get; set; }

	public UnityEngine.Vector3 Size { get; set; }

	public UnityEngine.Vector3 Scale { get; set; }

	public Lanvafen.MelvoVio.Models.Lighting Lighting { get; set; }

	public System.Collections.Generic.List<Lanvafen.MelvoVio.Models.Lighting> Lightings { get; set; }
}
