/*
 * Uses four legacy Animation states as poses set by hand from a CarControllerV2's steerInput and
 * motorInput rather than as played clips. Start enables them at full weight, clamped forever, with
 * the two lean states on layer 10 above the two drive states on layer 1; Update sets each one's
 * normalizedTime every frame.
 */
using UnityEngine;

namespace VELVADOR
{
    public class AnimScript : MonoBehaviour
    {
        private Animation anim;
        private AnimationState leanLeft, leanRight, accelerate, decelerate;

        public string LeanLeftName, LeanRightName, AccelerateName, DecelerateName;

        public CarControllerV2 CarController;

        void Awake()
        {
            // Cached in Awake so Start can look up the named states.
            anim = animation;
        }

        void Start()
        {
            leanLeft    =   anim[LeanLeftName];
            leanRight   =   anim[LeanRightName];

            accelerate  =   anim[AccelerateName];
            decelerate  =   anim[DecelerateName];

            // Higher layers take blend priority, so leaning wins over the accelerate and
            // decelerate poses.
            leanLeft.layer      =   10;
            leanRight.layer     =   10;

            accelerate.layer    =   1;
            decelerate.layer    =   1;

            leanLeft.wrapMode   =   WrapMode.ClampForever;
            leanRight.wrapMode  =   WrapMode.ClampForever;

            accelerate.wrapMode =   WrapMode.ClampForever;
            decelerate.wrapMode =   WrapMode.ClampForever;

            leanLeft.enabled    =   true;
            leanRight.enabled   =   true;

            accelerate.enabled  =   true;
            decelerate.enabled  =   true;

            leanLeft.weight     =   1f;
            leanRight.weight    =   1f;

            accelerate.weight   =   1f;
            decelerate.weight   =   1f;

        }

        void Update()
        {
            if (CarController == null)
                return;

            // Example: steerInput 0.5 sets leanRight halfway through its clip and leanLeft to
            // -0.5, so one side of each pair follows the positive input.
            leanLeft.normalizedTime     =   -CarController.steerInput;
            leanRight.normalizedTime    =   CarController.steerInput;

            accelerate.normalizedTime   =   CarController.motorInput;
            decelerate.normalizedTime   =   -CarController.motorInput;

        }
    }
}
