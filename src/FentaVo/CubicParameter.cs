/*
 * Drives a Live2D Cubism model every frame from public values. UpdateParameters writes head, eye,
 * brow, body, tail, breath, ear, arm, rotation, drag and wing values into the model's parameter
 * array by fixed index, easing many of them toward their targets. UpdateRenderers then shows or
 * hides renderer groups according to the chosen eye, hat, mouth, ribbon and wing styles, and the
 * model is forced to refresh after both steps. Several values have a hidden Secondary counterpart
 * that replaces the public value as the target while it is off its sentinel. Other scripts reach
 * the component through the static Instance set in Awake.
 */
using Live2D.Cubism.Core;
using Live2D.Cubism.Framework;
using Live2D.Cubism.Rendering;
using UnityEngine;

namespace FentaVo
{
    public class CubicParameter : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, which Unity runs before any Start, so other components can use it
        /// from their own Start onward. A second instance replaces the earlier reference.
        /// </summary>
        public static CubicParameter Instance;

        [Header("Parameters")]
        [Range(-30, 30)]
        public float AngleX;
        [Range(-30, 30)]
        public float AngleY;
        [Range(-30, 30)]
        public float AngleZ;

        /// <summary>
        /// These are override targets for the head angles. Any nonzero value replaces the matching
        /// public angle as the easing target, and setting it back to 0 hands control back to the
        /// public angle.
        /// </summary>
        [HideInInspector]
        public float AngleXSecondary;
        [HideInInspector]
        public float AngleYSecondary;
        [HideInInspector]
        public float AngleZSecondary;

        /// <summary>
        /// These fields hold the last head angles written to the model and are the starting point
        /// of each frame's easing. They begin at 0, so the head eases in from 0 on the first
        /// frames.
        /// </summary>
        private float smoothedAngleX;
        private float smoothedAngleY;
        private float smoothedAngleZ;

        /// <summary>
        /// Eye openness is written to the model unchanged every frame, with no easing, unlike EyeX
        /// and EyeY.
        /// </summary>
        [Range(0, 1)]
        public float EyeRight;
        [Range(0, 1)]
        public float EyeLeft;

        [Range(-1, 1)]
        public float EyeX;
        [Range(-1, 1)]
        public float EyeY;

        /// <summary>
        /// These hold the eased eye direction from the last frame, which EyeLerp moves toward EyeX
        /// and EyeY.
        /// </summary>
        private float smoothedEyeX;
        private float smoothedEyeY;

        [Range(-1, 1)]
        public float BrowRightAngle;
        [Range(-1, 1)]
        public float BrowLeftAngle;

        [Range(-1, 1)]
        public float BrowRightForm;
        [Range(-1, 1)]
        public float BrowLeftForm;

        [Range(-10, 10)]
        public float BodyAngleX;

        [Range(-10, 10)]
        public float BodyAngleY;

        [Range(-10, 10)]
        public float BodyAngleZ;

        /// <summary>
        /// Among the body angles, only Z has an override, and it uses the same 0 sentinel as the
        /// head overrides.
        /// </summary>
        [HideInInspector]
        public float BodyAngleZSecondary;

        private float smoothedBodyAngleX;
        private float smoothedBodyAngleY;
        private float smoothedBodyAngleZ;

        [Range(-180, 180)]
        public float TailRotation;

        /// <summary>
        /// While this is 0, TailRotation goes to the model raw, with no easing. While it is
        /// nonzero, the output eases from the last written value toward this one. Example: with
        /// TailRotation 40, setting this to -60 starts the ease at 40, and setting it back to 0
        /// snaps straight to 40.
        /// </summary>
        [HideInInspector]
        public float TailRotationSecondary;

        /// <summary>
        /// When no override is active, this is overwritten with the raw TailRotation, so a new
        /// override always starts easing from the current tail pose.
        /// </summary>
        private float smoothedTailRotation;

        [Range(0, 1)]
        public float Breath;

        [Range(-1, 1)]
        public float HairSwayFront;
        [Range(-1, 1)]
        public float HairSwayBack;

        private float smoothedHairSwayFront;
        private float smoothedHairSwayBack;

        [Range(-1, 1)]
        public float EarLeft;

        [Range(-1, 1)]
        public float EarRight;

        /// <summary>
        /// These follow the same pattern as the tail. They are set to the raw EarLeft or EarRight
        /// while no override is active, and eased toward the Secondary values otherwise.
        /// </summary>
        private float smoothedEarLeft;
        private float smoothedEarRight;

        [Range(-1, 1)]
        public float SkirtSway;

        private float smoothedSkirtSway;

        [Range(-10, 10)]
        public float ArmUpperLeft;
        [Range(-10, 20)]
        public float ArmLowerLeft;

        [Range(-10, 10)]
        public float ArmUpperRight;
        [Range(-10, 20)]
        public float ArmLowerRight;

        /// <summary>
        /// Upper-arm overrides use 0 as the sentinel, like the head angles, and ease with ArmLerp.
        /// </summary>
        [HideInInspector]
        public float ArmUpperLeftSecondary;
        [HideInInspector]
        public float ArmUpperRightSecondary;

        private float smoothedArmUpperLeft;
        private float smoothedArmUpperRight;

        /// <summary>
        /// Eased toward its target at a fixed rate of 5, not at one of the Lerp fields below.
        /// </summary>
        [Range(-25, 25)]
        public float BodyRotation;

        /// <summary>
        /// Decays toward 0 by itself, because each frame UpdateParameters writes the eased value
        /// back into this field. Whatever sets it sees it fall off: for example, 20 becomes 18.4
        /// after a 0.016 s frame, since the factor is 0.016 times 5, or 0.08.
        /// </summary>
        [Range(-30, 30)]
        public float DragX;

        private float smoothedBodyRotation;
        private float smoothedDragX;

        /// <summary>
        /// Written to the model directly each frame, with no easing.
        /// </summary>
        [Range(0, 30)]
        public float Wing;

        /// <summary>
        /// Must be assigned. Every frame reads its Parameters at fixed indices up to 29, so the
        /// model's parameter array must be at least that long and in the matching order.
        /// </summary>
        public CubismModel model;
        [Header("Misc")]
        public EyeStyle EyeType;
        public HatStyle HatType;
        public MouthStyle MouthType;
        public RibbonStyle RibbonType;
        public WingStyle WingType;
        /// <summary>
        /// The selected values of these enums are read by UpdateRenderers every frame to decide
        /// which renderers are white and which are clear.
        /// </summary>
        public enum EyeStyle { Normal, Heart, Squish, Star, Calm };
        public enum HatStyle { None, Normal, Maga };
        public enum MouthStyle { owo, awoo, puff, open, openHalf };
        public enum RibbonStyle { Disable, Enabled };
        public enum WingStyle { None, Left, Right, Both };
        /// <summary>
        /// Each side has one renderer per EyeStyle, plus lash, white and overhead renderers that
        /// some styles show and others hide.
        /// </summary>
        [Header("Eye Renderers")]
        public CubismRenderer r_NormalEyesLeft;
        public CubismRenderer r_HeartEyesLeft;
        public CubismRenderer r_SquishEyesLeft;
        public CubismRenderer r_StarEyesLeft;
        public CubismRenderer r_CalmEyesLeft;
        public CubismRenderer r_EyeLashLeft;
        public CubismRenderer r_EyeWhiteLeft;
        public CubismRenderer r_EyeOverheadLeft;
        public CubismRenderer r_NormalEyesRight;
        public CubismRenderer r_HeartEyesRight;
        public CubismRenderer r_SquishEyesRight;
        public CubismRenderer r_StarEyesRight;
        public CubismRenderer r_CalmEyesRight;
        public CubismRenderer r_EyeLashRight;
        public CubismRenderer r_EyeWhiteRight;
        public CubismRenderer r_EyeOverheadRight;
        [Header("Head")]
        public CubismRenderer r_NormalHat;
        public CubismRenderer r_MagaHat;
        public CubismRenderer r_HairBack;
        public CubismRenderer r_HairFront;
        public CubismRenderer r_EarLeft;
        public CubismRenderer r_EarRight;
        [Header("Mouth Renders")]
        public CubismRenderer r_Face;
        public CubismRenderer r_MouthOWO;
        public CubismRenderer r_MouthAwoo;
        public CubismRenderer r_MouthPuff;
        public CubismRenderer r_MouthOpen;
        public CubismRenderer r_MouthOpenHalf;
        [Header("Body")]
        public CubismRenderer r_Outfit;
        public CubismRenderer r_Hood;
        public CubismRenderer r_Ribbon;
        public CubismRenderer r_Tail;
        public CubismRenderer r_WingLeft;
        public CubismRenderer r_WingRight;
        [Header("Arm Renders")]
        public CubismRenderer r_ArmLeftUpper;
        public CubismRenderer r_ArmLeftLower;
        public CubismRenderer r_ArmRightUpper;
        public CubismRenderer r_ArmRightLower;
        /// <summary>
        /// Ear overrides use 1 rather than 0 as the sentinel, which is why these start at 1. While
        /// a value is 1, the public EarLeft or EarRight is written directly.
        /// </summary>
        [HideInInspector]
        public float EarLeftSecondary = 1;
        [HideInInspector]
        public float EarRightSecondary = 1;

        /// <summary>
        /// These are easing rates. Each one is used as Time.deltaTime times the rate in Mathf.Lerp,
        /// which clamps that factor to between 0 and 1. At rate 5 and 60 fps, each frame closes
        /// about 8% of the remaining gap. A frame longer than 0.2 s gives a factor of 1 or more and
        /// jumps straight to the target.
        /// </summary>
        [Header("Lerps")]
        public float AngleLerp = 5;
        public float EyeLerp = 5;
        public float BodyAngleLerp = 5;
        public float TailLerp = 5;
        public float HairSwayLerp = 5;
        public float EarLerp = 5;
        public float SkirtLerp = 5;
        public float ArmLerp = 5;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Parameters are written before the renderer colors, and then ForceUpdateNow applies the
        /// blended values to the model within this same Update.
        /// </summary>
        private void Update()
        {
            UpdateParameters();
            UpdateRenderers();

            model.ForceUpdateNow();
        }

        /// <summary>
        /// Each call blends with Override, so it replaces the parameter's value instead of adding
        /// to it. Most eased lines assign inside the argument, storing the new value in its
        /// smoothed field and writing it in one step. Example: with smoothedAngleX 0, AngleX 20, a
        /// 0.016 s frame and AngleLerp 5, the factor is 0.08, so 1.6 is written; the next frame
        /// writes 1.6 + 18.4 × 0.08 ≈ 3.07.
        /// </summary>
        private void UpdateParameters()
        {
            //Cubic parameter
            model.Parameters[0].BlendToValue(CubismParameterBlendMode.Override, smoothedAngleX = Mathf.Lerp(smoothedAngleX, AngleXSecondary == 0 ? AngleX : AngleXSecondary, Time.deltaTime * AngleLerp));
            // Head Y and Z go to indices 2 and 3; index 1 is not written here.
            model.Parameters[2].BlendToValue(CubismParameterBlendMode.Override, smoothedAngleY = Mathf.Lerp(smoothedAngleY, AngleYSecondary == 0 ? AngleY : AngleYSecondary, Time.deltaTime * AngleLerp));
            model.Parameters[3].BlendToValue(CubismParameterBlendMode.Override, smoothedAngleZ = Mathf.Lerp(smoothedAngleZ, AngleZSecondary == 0 ? AngleZ : AngleZSecondary, Time.deltaTime * AngleLerp));
            //Eye
            model.Parameters[4].BlendToValue(CubismParameterBlendMode.Override, EyeRight);
            model.Parameters[5].BlendToValue(CubismParameterBlendMode.Override, EyeLeft);
            // Eye direction is the only eye value that is eased; it moves at EyeLerp.
            model.Parameters[6].BlendToValue(CubismParameterBlendMode.Override, smoothedEyeX = Mathf.Lerp(smoothedEyeX, EyeX, Time.deltaTime * EyeLerp));
            model.Parameters[7].BlendToValue(CubismParameterBlendMode.Override, smoothedEyeY = Mathf.Lerp(smoothedEyeY, EyeY, Time.deltaTime * EyeLerp));
            //Brow
            model.Parameters[8].BlendToValue(CubismParameterBlendMode.Override, BrowRightAngle);
            model.Parameters[9].BlendToValue(CubismParameterBlendMode.Override, BrowLeftAngle);
            model.Parameters[10].BlendToValue(CubismParameterBlendMode.Override, BrowRightForm);
            model.Parameters[11].BlendToValue(CubismParameterBlendMode.Override, BrowLeftForm);
            //Body
            model.Parameters[12].BlendToValue(CubismParameterBlendMode.Override, smoothedBodyAngleX = Mathf.Lerp(smoothedBodyAngleX, BodyAngleX, Time.deltaTime * BodyAngleLerp));
            model.Parameters[13].BlendToValue(CubismParameterBlendMode.Override, smoothedBodyAngleY = Mathf.Lerp(smoothedBodyAngleY, BodyAngleY, Time.deltaTime * BodyAngleLerp));
            // Body Z is the only body angle that checks its 0-sentinel override before easing.
            model.Parameters[14].BlendToValue(CubismParameterBlendMode.Override, smoothedBodyAngleZ = Mathf.Lerp(smoothedBodyAngleZ, BodyAngleZSecondary == 0 ? BodyAngleZ : BodyAngleZSecondary, Time.deltaTime * BodyAngleLerp));
            //Tail
            model.Parameters[15].BlendToValue(CubismParameterBlendMode.Override, smoothedTailRotation = TailRotationSecondary == 0 ? TailRotation : Mathf.Lerp(smoothedTailRotation, TailRotationSecondary, Time.deltaTime * TailLerp));
            //Breath
            model.Parameters[17].BlendToValue(CubismParameterBlendMode.Override, Breath);
            //Ear
            model.Parameters[20].BlendToValue(CubismParameterBlendMode.Override, smoothedEarLeft = EarLeftSecondary == 1 ? EarLeft : Mathf.Lerp(smoothedEarLeft, EarLeftSecondary, Time.deltaTime * EarLerp));
            // Example: with EarRightSecondary at 1, EarRight is written raw. Setting it to -1
            // eases from the last raw value toward -1, and restoring it to 1 snaps back to
            // EarRight.
            model.Parameters[21].BlendToValue(CubismParameterBlendMode.Override, smoothedEarRight = EarRightSecondary == 1 ? EarRight : Mathf.Lerp(smoothedEarRight, EarRightSecondary, Time.deltaTime * EarLerp));
            //Arm
            model.Parameters[23].BlendToValue(CubismParameterBlendMode.Override, smoothedArmUpperRight = Mathf.Lerp(smoothedArmUpperRight, ArmUpperRightSecondary == 0 ? ArmUpperRight : ArmUpperRightSecondary, Time.deltaTime * ArmLerp));
            // The right upper arm is written to index 23 and the left to index 25.
            model.Parameters[25].BlendToValue(CubismParameterBlendMode.Override, smoothedArmUpperLeft = Mathf.Lerp(smoothedArmUpperLeft, ArmUpperLeftSecondary == 0 ? ArmUpperLeft : ArmUpperLeftSecondary, Time.deltaTime * ArmLerp));
            //Rotation
            model.Parameters[27].BlendToValue(CubismParameterBlendMode.Override, smoothedBodyRotation = Mathf.Lerp(smoothedBodyRotation, BodyRotation, Time.deltaTime * 5));
            //Drag
            model.Parameters[28].BlendToValue(CubismParameterBlendMode.Override, DragX = Mathf.Lerp(DragX, 0, Time.deltaTime * 5));
            //Wing
            model.Parameters[29].BlendToValue(CubismParameterBlendMode.Override, Wing);
        }

        /// <summary>
        /// Every renderer state is recomputed each frame from the current style fields, so a style
        /// change shows on the next Update. In each group, the visible parts are set white and the
        /// rest are set clear.
        /// </summary>
        private void UpdateRenderers()
        {
            //Eye state
            switch (EyeType)
            {
                // The Normal style shows the normal eye renderers together with the lash, white
                // and overhead on both sides.
                case EyeStyle.Normal:
                    r_NormalEyesLeft?.ChangeColor(Color.white);
                    r_HeartEyesLeft.Color = Color.clear;
                    r_SquishEyesLeft?.ChangeColor(Color.clear);
                    r_StarEyesLeft?.ChangeColor(Color.clear);
                    r_CalmEyesLeft?.ChangeColor(Color.clear);
                    r_EyeLashLeft.Color = Color.white;
                    r_EyeWhiteLeft.Color = Color.white;
                    r_EyeOverheadLeft.Color = Color.white;
                    r_NormalEyesRight.Color = Color.white;
                    r_HeartEyesRight?.ChangeColor(Color.clear);
                    r_SquishEyesRight?.ChangeColor(Color.clear);
                    r_StarEyesRight?.ChangeColor(Color.clear);
                    r_CalmEyesRight?.ChangeColor(Color.clear);
                    r_EyeLashRight.Color = Color.white;
                    r_EyeWhiteRight.Color = Color.white;
                    r_EyeOverheadRight.Color = Color.white;
                    break;
                case EyeStyle.Heart:
                    // When Eye_Heart in Settings.e is off, Heart falls back to the Normal look.
                    if (!Settings.e.Eye_Heart)
                    {
                        r_NormalEyesLeft.Color = Color.white;
                        r_HeartEyesLeft?.ChangeColor(Color.clear);
                        r_SquishEyesLeft?.ChangeColor(Color.clear);
                        r_StarEyesLeft?.ChangeColor(Color.clear);
                        r_CalmEyesLeft?.ChangeColor(Color.clear);
                        r_EyeLashLeft.Color = Color.white;
                        r_EyeWhiteLeft.Color = Color.white;
                        r_EyeOverheadLeft.Color = Color.white;
                        r_NormalEyesRight.Color = Color.white;
                        r_HeartEyesRight?.ChangeColor(Color.clear);
                        r_SquishEyesRight?.ChangeColor(Color.clear);
                        r_StarEyesRight?.ChangeColor(Color.clear);
                        r_CalmEyesRight?.ChangeColor(Color.clear);
                        r_EyeLashRight.Color = Color.white;
                        r_EyeWhiteRight.Color = Color.white;
                        r_EyeOverheadRight.Color = Color.white;
                    }
                    else
                    {
                        r_NormalEyesLeft?.ChangeColor(Color.clear);
                        r_HeartEyesLeft.Color = Color.white;
                        r_SquishEyesLeft?.ChangeColor(Color.clear);
                        r_StarEyesLeft?.ChangeColor(Color.clear);
                        r_CalmEyesLeft?.ChangeColor(Color.clear);
                        r_EyeLashLeft.Color = Color.white;
                        r_EyeWhiteLeft.Color = Color.white;
                        r_EyeOverheadLeft.Color = Color.white;
                        r_NormalEyesRight?.ChangeColor(Color.clear);
                        r_HeartEyesRight.Color = Color.white;
                        r_SquishEyesRight?.ChangeColor(Color.clear);
                        r_StarEyesRight?.ChangeColor(Color.clear);
                        r_CalmEyesRight?.ChangeColor(Color.clear);
                        r_EyeLashRight.Color = Color.white;
                        r_EyeWhiteRight.Color = Color.white;
                        r_EyeOverheadRight.Color = Color.white;
                    }
                    break;
                // Squish hides the lashes, whites and overheads that Normal, Heart and Star show,
                // leaving only the squish renderers visible.
                case EyeStyle.Squish:
                    r_NormalEyesLeft?.ChangeColor(Color.clear);
                    r_HeartEyesLeft?.ChangeColor(Color.clear);
                    r_SquishEyesLeft.Color = Color.white;
                    r_StarEyesLeft?.ChangeColor(Color.clear);
                    r_CalmEyesLeft?.ChangeColor(Color.clear);
                    r_EyeLashLeft?.ChangeColor(Color.clear);
                    r_EyeWhiteLeft?.ChangeColor(Color.clear);
                    r_EyeOverheadLeft?.ChangeColor(Color.clear);
                    r_NormalEyesRight?.ChangeColor(Color.clear);
                    r_HeartEyesRight?.ChangeColor(Color.clear);
                    r_SquishEyesRight.Color = Color.white;
                    r_StarEyesRight?.ChangeColor(Color.clear);
                    r_CalmEyesRight?.ChangeColor(Color.clear);
                    r_EyeLashRight?.ChangeColor(Color.clear);
                    r_EyeWhiteRight?.ChangeColor(Color.clear);
                    r_EyeOverheadRight?.ChangeColor(Color.clear);
                    break;
                // With Settings.e.Eye_Star off, this case changes nothing, so the eyes keep
                // whatever an earlier frame set.
                case EyeStyle.Star:
                    if (Settings.e.Eye_Star)
                    {
                        r_NormalEyesLeft?.ChangeColor(Color.clear);
                        r_HeartEyesLeft?.ChangeColor(Color.clear);
                        r_SquishEyesLeft?.ChangeColor(Color.clear);
                        r_StarEyesLeft.Color = Color.white;
                        r_CalmEyesLeft?.ChangeColor(Color.clear);
                        r_EyeLashLeft.Color = Color.white;
                        r_EyeWhiteLeft.Color = Color.white;
                        r_EyeOverheadLeft.Color = Color.white;
                        r_NormalEyesRight?.ChangeColor(Color.clear);
                        r_HeartEyesRight?.ChangeColor(Color.clear);
                        r_SquishEyesRight?.ChangeColor(Color.clear);
                        r_StarEyesRight.Color = Color.white;
                        r_CalmEyesRight?.ChangeColor(Color.clear);
                        r_EyeLashRight.Color = Color.white;
                        r_EyeWhiteRight.Color = Color.white;
                        r_EyeOverheadRight.Color = Color.white;
                    }
                    break;
                // Calm works like Squish: only the calm renderers stay white, and the lashes,
                // whites and overheads are cleared.
                case EyeStyle.Calm:
                    r_NormalEyesLeft?.ChangeColor(Color.clear);
                    r_HeartEyesLeft?.ChangeColor(Color.clear);
                    r_SquishEyesLeft?.ChangeColor(Color.clear);
                    r_StarEyesLeft?.ChangeColor(Color.clear);
                    r_CalmEyesLeft.Color = Color.white;
                    r_EyeLashLeft?.ChangeColor(Color.clear);
                    r_EyeWhiteLeft?.ChangeColor(Color.clear);
                    r_EyeOverheadLeft?.ChangeColor(Color.clear);
                    r_NormalEyesRight?.ChangeColor(Color.clear);
                    r_HeartEyesRight?.ChangeColor(Color.clear);
                    r_SquishEyesRight?.ChangeColor(Color.clear);
                    r_StarEyesRight?.ChangeColor(Color.clear);
                    r_CalmEyesRight.Color = Color.white;
                    r_EyeLashRight?.ChangeColor(Color.clear);
                    r_EyeWhiteRight?.ChangeColor(Color.clear);
                    r_EyeOverheadRight?.ChangeColor(Color.clear);
                    break;
            }
            //Hat state
            switch (HatType)
            {
                // None clears both hats; Normal and Maga each show only their own hat.
                case HatStyle.None:
                    r_NormalHat?.ChangeColor(Color.clear);
                    r_MagaHat?.ChangeColor(Color.clear);
                    break;
                case HatStyle.Normal:
                    r_NormalHat.Color = Color.white;
                    r_MagaHat?.ChangeColor(Color.clear);
                    break;
                case HatStyle.Maga:
                    r_NormalHat?.ChangeColor(Color.clear);
                    r_MagaHat.Color = Color.white;
                    break;
            }
            //Mouth type
            switch (MouthType)
            {
                // For each mouth style, exactly one of the five mouth renderers is set white and
                // the other four are cleared.
                case MouthStyle.owo:
                    r_MouthOWO.Color = Color.white;
                    r_MouthAwoo?.ChangeColor(Color.clear);
                    r_MouthPuff?.ChangeColor(Color.clear);
                    r_MouthOpen?.ChangeColor(Color.clear);
                    r_MouthOpenHalf?.ChangeColor(Color.clear);
                    break;
                case MouthStyle.awoo:
                    r_MouthOWO?.ChangeColor(Color.clear);
                    r_MouthAwoo.Color = Color.white;
                    r_MouthPuff?.ChangeColor(Color.clear);
                    r_MouthOpen?.ChangeColor(Color.clear);
                    r_MouthOpenHalf?.ChangeColor(Color.clear);
                    break;
                case MouthStyle.puff:
                    r_MouthOWO?.ChangeColor(Color.clear);
                    r_MouthAwoo?.ChangeColor(Color.clear);
                    r_MouthPuff.Color = Color.white;
                    r_MouthOpen?.ChangeColor(Color.clear);
                    r_MouthOpenHalf?.ChangeColor(Color.clear);
                    break;
                case MouthStyle.open:
                    r_MouthOWO?.ChangeColor(Color.clear);
                    r_MouthAwoo?.ChangeColor(Color.clear);
                    r_MouthPuff?.ChangeColor(Color.clear);
                    r_MouthOpen.Color = Color.white;
                    r_MouthOpenHalf?.ChangeColor(Color.clear);
                    break;
                case MouthStyle.openHalf:
                    r_MouthOWO?.ChangeColor(Color.clear);
                    r_MouthAwoo?.ChangeColor(Color.clear);
                    r_MouthPuff?.ChangeColor(Color.clear);
                    r_MouthOpen?.ChangeColor(Color.clear);
                    r_MouthOpenHalf.Color = Color.white;
                    break;
            }
            //Ribbon state
            switch (RibbonType)
            {
                // The ribbon has only two states, shown white or cleared.
                case RibbonStyle.Disable:
                    r_Ribbon?.ChangeColor(Color.clear);
                    break;
                case RibbonStyle.Enabled:
                    r_Ribbon.Color = Color.white;
                    break;
            }
            //Wing type
            switch (WingType)
            {
                case WingStyle.None:
                    r_WingLeft?.ChangeColor(Color.clear);
                    r_WingRight?.ChangeColor(Color.clear);
                    break;
                case WingStyle.Left:
                    r_WingLeft?.ChangeColor(Color.clear);
                    r_WingRight.Color = Color.white;
                    break;
                case WingStyle.Right:
                    r_WingLeft.Color = Color.white;
                    r_WingRight.Color = Color.clear;
                    break;
                // Both sets the two wing renderers white; None clears them both.
                case WingStyle.Both:
                    r_WingLeft.Color = Color.white;
                    r_WingRight.Color = Color.white;
                    break;
            }
        }
    }
}
