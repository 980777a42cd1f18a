/*
 * Keeps a row of child sprites scrolling as an endless background. Awake gives every child
 * SpriteRenderer a mover, queues them in child order and lays them out at an even spacing taken
 * from the first sprite or from the screen width. Each frame, once the front of the queue is more
 * than distanceDeactive behind the camera on x, it is placed one spacing after the last element
 * and queued again. The game end and restart events put every element back in its starting place
 * and order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParrallaxController : MonoBehaviour, IListener
{
    Queue<Transform> queueTranformElement;
    SpriteRenderer[] parrallaxElements;
    public bool fixedScreen = true;
    public float offset = 1f;
    public float distanceDeactive = 10f;
    public float speedScale = 1f;
    public float selfSpeed = 2;
    readonly float offsetSprite = 0.02f;

    Transform targetCamera;
    /// <summary>
    /// Looks up the main camera's transform the first time it is needed and caches it.
    /// </summary>
    Transform TargetCamera
    {
        get
        {
            if (!targetCamera)
            {
                targetCamera = Camera.main.transform;
            }
            return targetCamera;
        }
    }
    Transform relocateElement;
    Transform lastElement;
    float distanceElement = 0;
    private void Awake()
	{
        // At least one child SpriteRenderer is needed: index 0 and Peek fail on an empty set.
        parrallaxElements = transform.GetComponentsInChildren<SpriteRenderer>();
        queueTranformElement = new Queue<Transform>();
        for (int i = 0; i < parrallaxElements.Length; i++)
        {
            var move = parrallaxElements[i].gameObject.AddComponent<ParrallaxMove>();
            move.Initial(speedScale, selfSpeed);
            queueTranformElement.Enqueue(parrallaxElements[i].transform);
            lastElement = parrallaxElements[i].transform;
        }
        ValidatePostionElementParrallax();
        EventGame.Instance.AddListener(EVENT_TYPE.GAME_END, this);
        EventGame.Instance.AddListener(EVENT_TYPE.GAME_RESTART, this);
    }
    private void Update()
    {
        // Only one element is recycled per frame.
        if (queueTranformElement.Peek().position.x<TargetCamera.position.x - distanceDeactive)
        {
            relocateElement = queueTranformElement.Dequeue();
            // The new x is the last element's x plus the spacing; y is reset to 0.
            relocateElement.localPosition = new Vector3(lastElement.localPosition.x + distanceElement, 0f);
            queueTranformElement.Enqueue(relocateElement);
            lastElement = relocateElement;
        }
    }
    private void ValidatePostionElementParrallax()
    {
        Sprite firstSprite = parrallaxElements[0].GetComponent<SpriteRenderer>().sprite;
        if (fixedScreen)
        {
            // Scale that makes one sprite span the visible width; with orthographicSize 5 at 16:9
            // the width is about 17.78, so a sprite 4 units wide gets scale about 4.44.
            float screenWidthUnit = 1 / firstSprite.bounds.size.x * TargetCamera.GetComponent<Camera>().orthographicSize * 2 * Screen.width / Screen.height;
            for (int i = 0; i < parrallaxElements.Length; i++)
            {
                parrallaxElements[i].transform.localScale = new Vector3(screenWidthUnit, screenWidthUnit, 1f);
            }
            distanceElement = TargetCamera.GetComponent<Camera>().orthographicSize * 2 * Screen.width / Screen.height;
        }
        else
        {
            distanceElement = firstSprite.bounds.size.x * parrallaxElements[0].transform.localScale.x;
        }
        // Spacing is cut by 0.02 so that neighbours overlap slightly.
        distanceElement -= offsetSprite;
        for (int i = 0; i < parrallaxElements.Length; i++)
        {
            parrallaxElements[i].transform.localPosition = new Vector3(distanceElement * i - offset, 0f);
        }
    }
    /// <summary>
    /// The event type is not checked, so both registered events do the same reset.
    /// </summary>
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        // Uses the same formula as the first layout.
        for (int i = 0; i < parrallaxElements.Length; i++)
        {
            parrallaxElements[i].transform.localPosition = new Vector3(distanceElement * i - offset, 0f);
        }
        queueTranformElement.Clear();
        for (int i = 0; i < parrallaxElements.Length; i++)
        {
            queueTranformElement.Enqueue(parrallaxElements[i].transform);
            lastElement = parrallaxElements[i].transform;
        }
    }

    private class ParrallaxMove : MonoBehaviour
    {
        public float speedScale;
        public float selfSpeed;
        CameraMove mainCameraMove;
        public float DeltaPostionX
        {
            get => mainCameraMove.deltaMoveMainCamera;
        }
        Transform _transform;
        private void Awake()
        {
            _transform = GetComponent<Transform>();
            mainCameraMove = Camera.main.GetComponent<CameraMove>();
        }
        /// <summary>
        /// Stays false until Initial is called, so the mover does nothing before that.
        /// </summary>
        bool canMove;
        public void Initial(float speedScale, float selfSpeed)
        {
            canMove = true;
            this.speedScale = speedScale;
            this.selfSpeed = selfSpeed;
        }
        private void Update()
        {
            // Moves against the camera's last x change scaled by speedScale, plus selfSpeed units
            // per second to the right; a speedScale of zero or less stops both.
            if (canMove && speedScale > 0f)
                _transform.localPosition = new Vector3(_transform.localPosition.x - DeltaPostionX * speedScale + selfSpeed * Time.deltaTime, _transform.localPosition.y, _transform.localPosition.z);
        }
    }
    
}
