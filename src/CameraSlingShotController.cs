using UnityEngine;

public class CameraSlingShotController : MonoBehaviour {
	
	private CameraController	_cameraController;
	private float _zoomOutDistance;

	
	void Start() {
		_cameraController = GameManager.Instance.MainGameCamera.GetComponent<CameraController>();
		// The current zoom is stored at start so CameraZoomIn can restore it after the fixed 130
		// zoom-out.
		_zoomOutDistance = _cameraController.ZoomDistance;
	}
	
	/**
	 * Triggerred when the GameSelector has zoomdin the selected gamelevel
	 * */
	public void CameraZoomOut () {
		_cameraController.SetCameraTarget(transform);
		_cameraController.ZoomDistance = 130f;
		
	}
	
	/**
	 * Trigerred when the selected gameevel has triggered
	 * */
	public void CameraZoomIn() {
		
		_cameraController.SetCameraTarget(GameManager.Instance.Player.transform);
		_cameraController.ZoomDistance = _zoomOutDistance;
	}
	
}
