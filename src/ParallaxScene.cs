/*
 * Keeps an orthographic camera's zoom and position inside bounds that shift with zoom, then places
 * each parallax layer by where the camera sits within those bounds. LateUpdate clamps the camera
 * first, because the layer step reads the clamped local position and the current bounds that the
 * camera step stores in fields. GetCameraMinMax works out bounds for any orthographic size,
 * widened by the visible half-extents and returned in world space. In edit mode the flags decide
 * which steps run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParallaxScene : MonoBehaviour
{
	/// <summary>
	/// A parallax layer and the local positions it takes when the camera is at the low and high
	/// ends of its range.
	/// </summary>
	[Serializable]
	public class Plan
	{
		public Transform transform;
		public Vector2 minPosition;
		public Vector2 maxPosition;
	}

	[Serializable]
	public class Point
	{
		public Vector2 position;
		public float cameraSize;
		public float moveDuration;
		public float stayDuration;
		
		public Point(Vector2 position, float cameraSize)
		{
			this.position = position;
			this.cameraSize = cameraSize;

			this.moveDuration = 0.0f;
			this.stayDuration = 0.0f;
		}
	}

	[Serializable]
	public class Vector2MinMax
	{
		public Vector2 minValue;
		public Vector2 maxValue;
	}

	[Serializable]
	public class FloatMinMax
	{
		public float minValue;
		public float maxValue;
	}

	public List<Plan> planList;
	
	public Camera sceneCamera;
	public Transform sceneCameraTransform;

	public Transform sceneTransform;

	public FloatMinMax sceneCameraSize;
	public Vector2MinMax sceneCameraPositionMinSize;
	public Vector2MinMax sceneCameraPositionMaxSize;

	public bool clampSceneCamera;
	public bool clampScenePlans;
    
    /// <summary>
    /// Playing, sampling and stopping applies the clip's first frame without leaving it playing.
    /// </summary>
    void Start()
    {
        if (this.animation.clip != null)
        {
            this.animation.Play();
            this.animation.Sample();
            this.animation.Stop();
        }
    }

    float sceneCameraSizePercent;
	private Vector2MinMax sceneCameraPositionCurrentSize = new Vector2MinMax();
	
	private Vector2 sceneCameraPositionAndSizePercent;
	
	public float MaxAspectPosition = 100;

	public void ClampSceneCameraValues()
	{
		// In play mode this always runs; in edit mode only when clampSceneCamera is set.
		if (!Application.isPlaying && !clampSceneCamera) return;

		this.sceneCameraLPosition = this.sceneCameraTransform.localPosition;

		this.sceneCamera.orthographicSize = Mathf.Clamp(this.sceneCamera.orthographicSize, this.sceneCameraSize.minValue, this.sceneCameraSize.maxValue);
		// sceneCameraSize min and max must differ, or this divides by zero; with min 5 and max 15,
		// a size of 10 gives 0.5.
		this.sceneCameraSizePercent = (this.sceneCamera.orthographicSize - this.sceneCameraSize.minValue) / (this.sceneCameraSize.maxValue - this.sceneCameraSize.minValue);

		// Each bound moves linearly from the MinSize bounds at the smallest zoom to the MaxSize
		// bounds at the largest: a min x of -10 and -2 at percent 0.5 gives -6. The max lines use
		// the same blend, written from the other end.
		this.sceneCameraPositionCurrentSize.minValue.x = this.sceneCameraPositionMinSize.minValue.x + (this.sceneCameraPositionMaxSize.minValue.x - this.sceneCameraPositionMinSize.minValue.x) * this.sceneCameraSizePercent;
		this.sceneCameraPositionCurrentSize.maxValue.x = this.sceneCameraPositionMaxSize.maxValue.x - (this.sceneCameraPositionMaxSize.maxValue.x - this.sceneCameraPositionMinSize.maxValue.x) * (1.0f - this.sceneCameraSizePercent);
		this.sceneCameraPositionCurrentSize.minValue.y = this.sceneCameraPositionMinSize.minValue.y + (this.sceneCameraPositionMaxSize.minValue.y - this.sceneCameraPositionMinSize.minValue.y) * this.sceneCameraSizePercent;
		this.sceneCameraPositionCurrentSize.maxValue.y = this.sceneCameraPositionMaxSize.maxValue.y - (this.sceneCameraPositionMaxSize.maxValue.y - this.sceneCameraPositionMinSize.maxValue.y) * (1.0f - this.sceneCameraSizePercent);
		this.sceneCameraLPosition.x = Mathf.Clamp(this.sceneCameraLPosition.x, this.sceneCameraPositionCurrentSize.minValue.x, this.sceneCameraPositionCurrentSize.maxValue.x);
		this.sceneCameraLPosition.y = Mathf.Clamp(this.sceneCameraLPosition.y, this.sceneCameraPositionCurrentSize.minValue.y, this.sceneCameraPositionCurrentSize.maxValue.y);
		this.sceneCameraTransform.localPosition = this.sceneCameraLPosition;
	}
	
	public void ClampScenePlansValues()
	{
		// In edit mode this needs both clampSceneCamera and clampScenePlans.
		if (!Application.isPlaying && (!this.clampSceneCamera || !this.clampScenePlans)) return;
		
		// Normalizes the camera's clamped position to 0..1 within the current bounds, so the
		// bounds must not collapse to a single value.
		this.sceneCameraPositionAndSizePercent.x = (this.sceneCameraLPosition.x - this.sceneCameraPositionCurrentSize.minValue.x) / (this.sceneCameraPositionCurrentSize.maxValue.x - this.sceneCameraPositionCurrentSize.minValue.x);
		this.sceneCameraPositionAndSizePercent.y = (this.sceneCameraLPosition.y - this.sceneCameraPositionCurrentSize.minValue.y) / (this.sceneCameraPositionCurrentSize.maxValue.y - this.sceneCameraPositionCurrentSize.minValue.y);

		for (int i = 0; i < this.planList.Count; i++)
		{
			this.scenePlanLPosition = this.planList[i].transform.localPosition;

			// Percent 0 puts the layer at minPosition and 1 at maxPosition, so a layer with a
			// wider range moves farther than the camera.
			this.scenePlanLPosition.x = this.planList[i].minPosition.x + (this.planList[i].maxPosition.x - this.planList[i].minPosition.x) * this.sceneCameraPositionAndSizePercent.x;
			this.scenePlanLPosition.y = this.planList[i].minPosition.y + (this.planList[i].maxPosition.y - this.planList[i].minPosition.y) * this.sceneCameraPositionAndSizePercent.y;
			this.planList[i].transform.localPosition = this.scenePlanLPosition;
		}
	}

	/// <summary>
	/// Uses the same zoom blend as ClampSceneCameraValues but reads and writes no camera fields, so
	/// it can be queried for any size.
	/// </summary>
	public void GetCameraMinMax(float orthoSize, out Vector2MinMax size)
	{
		orthoSize = Mathf.Clamp(orthoSize, this.sceneCameraSize.minValue, this.sceneCameraSize.maxValue);
		float percent = (orthoSize - this.sceneCameraSize.minValue) / (this.sceneCameraSize.maxValue - this.sceneCameraSize.minValue);	
		size = new Vector2MinMax();
		size.minValue.x = this.sceneCameraPositionMinSize.minValue.x + (this.sceneCameraPositionMaxSize.minValue.x - this.sceneCameraPositionMinSize.minValue.x) * percent;
		size.maxValue.x = this.sceneCameraPositionMaxSize.maxValue.x - (this.sceneCameraPositionMaxSize.maxValue.x - this.sceneCameraPositionMinSize.maxValue.x) * (1.0f - percent);
		size.minValue.y = this.sceneCameraPositionMinSize.minValue.y + (this.sceneCameraPositionMaxSize.minValue.y - this.sceneCameraPositionMinSize.minValue.y) * percent;
		size.maxValue.y = this.sceneCameraPositionMaxSize.maxValue.y - (this.sceneCameraPositionMaxSize.maxValue.y - this.sceneCameraPositionMinSize.maxValue.y) * (1.0f - percent);
		
		// An orthographic size is half the view height, and times the aspect ratio it is half the
		// width; with size 10 and aspect 1.5 the half-extents are (15, 10).
		Vector2 gap = new Vector2(orthoSize * this.sceneCamera.aspect, orthoSize);
		size.minValue.x -= gap.x;
		size.maxValue.x += gap.x;
		
		// The lower edge is widened less as zoom grows: at percent 0.5 and size 10 it drops by 10
		// - 10 = 0.
		size.minValue.y -= gap.y - 20.0f * percent;
		size.maxValue.y += gap.y;

		// The bounds are computed in this object's local space and converted to world space here.
		size.minValue = this.transform.TransformPoint(size.minValue);
		size.maxValue = this.transform.TransformPoint(size.maxValue);
	}

	private Vector3 sceneCameraLPosition;
	private Vector3 scenePlanLPosition;

	/// <summary>
	/// The camera must be clamped before the layers, which read the values it stores.
	/// </summary>
	void LateUpdate()
	{
		ClampSceneCameraValues();
		ClampScenePlansValues();
	}
}
