/*
 * Drives a shower tool that, while dragged, drops water and fades the foam on wash spots under
 * FakeCollider, completing each spot through HealingProcess.TakeCare. Pressing starts a grab
 * tween, repeated SpawnWater calls and a looping sound. Release stops the water and sound unless a
 * TweenPosition is attached. FixedUpdate keeps the tool at or above BottomShowerBorder and lowers
 * the alpha of each active foam piece on the hit WashClothIssue. The tool destroys itself when
 * _issueCounter reaches zero. OnDeactivate tweens it back to SpawnPosition and destroys it when
 * the tween ends.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

    public class Shower : BaseTool
    {
        public UIDragDropItem Tool;
        public Vector3 GrabOffset;
        public float TweenTime;
        public BoxCollider2D FakeCollider;
        public Transform FakeTransform;
        public BoxCollider2D Collider;
        public float Speed;
        public UISprite CordSprite;
        public Transform CordTransform;
        public Transform DropsSpawnPoint;
        public GameObject DropPrefab;
        public float RepeatRate;
        public float BottomShowerBorder;
        
        /// <summary>
        /// Starts at 5. It drops when a fading piece completes a spot whose collider is still on,
        /// and again on every FixedUpdate that hits a spot with no active foam. At 0 the shower is
        /// destroyed.
        /// </summary>
        private int _issueCounter = 5;
        private bool _isReturn;
        private float _hitTime;
        private Vector3 _cordCastPoint;


        protected override void Awake()
        {
            base.Awake();
            IsTouched = true;
            // SetSpawnPos and the spawn sound run 0.2 seconds after Awake.
            Invoke("SetSpawnPosition", .2f);

          
        }

        private void SetSpawnPosition()
        {
            SetSpawnPos();
            
            SoundManager.Instance.PlaySound("care_onshowerspawn");
        }

        protected override void OnPress(bool isPressed)
        {
            base.OnPress(isPressed);
            if (!isPressed)
            {
                OnDragDropRelease(gameObject);
            }
            else
            {
                if (LeanTween.isTweening(gameObject)) return;
                LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
                OnDragStart();
                // The first drop spawns at once and then one every RepeatRate seconds, until
                // OnDragDropRelease cancels it.
                InvokeRepeating("SpawnWater",0, RepeatRate);

                SoundManager.Instance.PlaySound("care_takeshower");
                StartCoroutine(SoundManager.Instance.PlayLoop("care_showerSFX"));
            }
        }

        public void FixedUpdate()
        {
            {
                if (!mDragging) return;
                if (mTrans.localPosition.y < BottomShowerBorder)
                { 
                    // If BottomShowerBorder is -200 and y is -250, y becomes -200. The
                    // two-argument Vector3 also sets z to 0.
                    mTrans.localPosition = new Vector3(mTrans.localPosition.x, BottomShowerBorder);
                }
                
                RaycastHit2D raycast;
                
                // The extra test uses RaycastHit2D's bool conversion, which is false when no
                // collider was hit.
                if (Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag, out raycast) && raycast)
                {
                    var foam = raycast.transform.GetComponent<WashClothIssue>().Foam;
                    var activeFoam = foam.Where(x => x.IsActive);

                    foreach (var foamPiece in activeFoam)
                    {
                        // Alpha drops by Speed each FixedUpdate. With Speed 0.05, a piece at alpha
                        // 1 reaches 0 after 20 steps.
                        foamPiece.transform.GetComponent<UISprite>().alpha -= Speed;
                        if (foamPiece.transform.GetComponent<UISprite>().alpha <= 0f)
                        {
                            // Disabling the spot's collider makes this the only piece of that spot
                            // to call TakeCare, spawn stars and count down.
                            if (raycast.collider.enabled)
                            {
                                raycast.collider.enabled = false;
                                HealingProcess.Instance.TakeCare(WashClothTool.Instance.WoundHealIndex,raycast.transform);
                                var starsObj = NGUITools.AddChild(raycast.transform.gameObject,HealingProcess.Instance.StarsAnimation);
                                // The coroutine runs on HealingProcess, so removing the stars does
                                // not depend on this shower still existing.
                                HealingProcess.Instance.StartCoroutine(DestroyStars(starsObj));
                                _issueCounter--;
                                foamPiece.IsActive = false;
                                if (_issueCounter == 3)
                                {
                                    SoundManager.Instance.PlaySound("care_showersecondwoundcomplete");
                                }
                                
                            }
                        }
                    }

                    // Count rescans all foam, so a spot with no active pieces lowers the counter
                    // on every FixedUpdate it stays hit.
                    if (foam.Count(x => x.IsActive) == 0)
                    {
                        _issueCounter--;
                    }

                    if (_issueCounter == 0)
                    {
                        Destroy(gameObject);
                    }
                    
                }
            }
            
        }
        
        protected override void OnDragDropRelease(GameObject go)
        {
            base.OnDragDropRelease(go);
            if (_isReturn) Collider.enabled = false;
            
            if (GetComponent<TweenPosition>()) return;
            {
                CancelInvoke("SpawnWater");
                SoundManager.Instance.StopLoop();
            }
        }
        
        protected override void DelayedToSpawn()
        {
            
            // The tool is placed 0.15 units below SpawnPosition, with z set to 0.
            mTrans.position = new Vector3(SpawnPosition.x, SpawnPosition.y - 0.15f);

        }

        protected void OnDeactivate()
        {
            
            // The face change and completion sound come before the spawn check, so they also
            // happen when the tool is only hidden.
            PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
            SoundManager.Instance.PlaySound("care_onshowercomplete");
            
            var curPos = transform.position;
            if (curPos == SpawnPosition)
            {
                gameObject.SetActive(false);
                return;
            }
            HealingProcess.Instance.HomeButtonBlocker = true;
            StopDragging(gameObject);
            // Called before TweenPosition.Begin adds its component, so the release still cancels
            // the water and stops the loop.
            OnDragDropRelease(gameObject);
            transform.position = curPos;
            Collider.enabled = false;
            TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true)
                .AddOnFinished(OnMovingFinished);
            _isReturn = true;

        }

        private void OnMovingFinished()
        {
            HealingProcess.Instance.HomeButtonBlocker = false;
            Destroy(gameObject);
        }

        private IEnumerator DestroyStars(GameObject stars)
        {
            yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
            Destroy(stars);
        }

        private void SpawnWater()
        {
            var drop = NGUITools.AddChild(DropsSpawnPoint.gameObject, DropPrefab);
            // The drop's x is picked at random within 50 units either side of its spawned local x,
            // and its z is reset to 0.
            drop.transform.localPosition = new Vector3(UnityEngine.Random.Range(drop.transform.localPosition.x - 50,drop.transform.localPosition.x + 50),drop.transform.localPosition.y);
        }
    }
