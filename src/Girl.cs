/*
 * Drives a Unity character rig. Start looks up renderers and bones under GirlBase by child path,
 * and every other method relies on those fields, so Start must run first. Each ModelAnime call
 * swings the chest bones, runs the mouth and eye animation, eases body, bust and leg scale toward
 * their targets, settles the model on the ground and fires any queued Animator trigger. Setters
 * such as BustSet, LegSet, BodySet, Anime and ForceChangeTalkMode only store values that a later
 * ModelAnime applies. Textures change through TexSet, which moves the main texture offset across a
 * grid of cells.
 */
using UnityEngine;
using System.Collections;

public class Girl : MonoBehaviour {
    public GameObject GirlBase;
    Renderer Body;
    Renderer Face;
    Renderer Horn;
    Renderer Skirt;
    Renderer Bell;
    Renderer Head;
    /// <summary>
    /// Start fills this with eleven renderers in order, so index i holds the child named head(i+1).
    /// SetHead and SetHair index into it.
    /// </summary>
    ArrayList HeadSet = new ArrayList();

    /// <summary>
    /// Bones found once in Start. BodySetAnime rescales them from the eased rates, and GetFieldY
    /// reads the feet.
    /// </summary>
    Transform BustTop1, BustTop2, HipR, LegR, FootR, HipL, LegL, FootL;

    Transform ArmR1, ArmL1;

    Transform Base;
    Transform HeadB;
    Transform MouthSize;
    Transform MouthU;
    Transform MouthD;

    private int cloth_id;
    private int bust_size, body_size, leg_size;
    /// <summary>
    /// Displayed values that BodySetAnime eases toward bust_size, body_size and leg_size, one step
    /// per call.
    /// </summary>
    private float bust_rate, body_rate, leg_rate;
    private int face_id = 1;
    /// <summary>
    /// Selects a block of 22 face-sheet cells. EyeAnime and EyeSet use face_id + face_pattern * 22.
    /// </summary>
    int face_pattern = 1;

    /// <summary>
    /// Chest world position saved at the end of the previous ModelAnime. The difference from the
    /// current position drives the swing.
    /// </summary>
    private Vector3 top_pos1 = new Vector3(0, 0, 0);

    /// <summary>
    /// Rest position captured in Start. ModelAnime places the model at this position plus (0,
    /// field_y, 0).
    /// </summary>
    private Vector3 girls_pos;

    /// <summary>
    /// Smoothed vertical offset. ModelAnime moves it one eleventh of the way toward GetFieldY each
    /// call.
    /// </summary>
    private float field_y = 50;

    /// <summary>
    /// Gates SetHead, so no head shows while the model is hidden.
    /// </summary>
    private bool view_now;

    float arg1_x, arg1_x1, arg1_y;
    int eye_anime_wait;

    /// <summary>
    /// Swing state. swing_add feeds swing_wide, which sets the amplitude, and swing_time is the
    /// phase in degrees, kept within 0 to 359.
    /// </summary>
    float swing_time;
    float swing_wide;
    float swing_add;

    /// <summary>
    /// Name of the queued trigger, where empty means nothing is queued. pre_action holds the last
    /// trigger that AnimeState fired.
    /// </summary>
    private string action = string.Empty;
    private string pre_action = string.Empty;
    int action_counter;

    /// <summary>
    /// Face and talk mode used only while the Animator is in the Wait state. ForceChangeTalkMode
    /// sets them.
    /// </summary>
    int event_talk;
    int event_face;

    /// <summary>
    /// When set, the matching rate overshoots its target before settling. BodySetAnime clears each
    /// flag once the rate passes its limit.
    /// </summary>
    private bool bust_anime_on;
    private bool leg_anime_on;
    private bool body_anime_on;
    
    void Start () {
        // Each lookup below chains from an earlier one, so a renamed or moved child breaks every
        // later step of Start.
        Transform obj = GirlBase.transform.FindChild("body");
        Body = obj.GetComponent<Renderer>();

        obj = GirlBase.transform.FindChild("face");
        Face = obj.GetComponent<Renderer>();

        obj = GirlBase.transform.FindChild("horn");
        Horn = obj.GetComponent<Renderer>();

        obj = GirlBase.transform.FindChild("skirt");
        Skirt = obj.GetComponent<Renderer>();

        obj = GirlBase.transform.FindChild("bell");
        Bell = obj.GetComponent<Renderer>();

        obj = GirlBase.transform.FindChild("head01");
        HeadSet.Add(obj.GetComponent<Renderer>());
        obj = GirlBase.transform.FindChild("head02");
        HeadSet.Add(obj.GetComponent<Renderer>());
        obj = GirlBase.transform.FindChild("head03");
        HeadSet.Add(obj.GetComponent<Renderer>());
        obj = GirlBase.transform.FindChild("head04");
        HeadSet.Add(obj.GetComponent<Renderer>());
        obj = GirlBase.transform.FindChild("head05");
        HeadSet.Add(obj.GetComponent<Renderer>());
        obj = GirlBase.transform.FindChild("head06");
        HeadSet.Add(obj.GetComponent<Renderer>());
        obj = GirlBase.transform.FindChild("head07");
        HeadSet.Add(obj.GetComponent<Renderer>());
        obj = GirlBase.transform.FindChild("head08");
        HeadSet.Add(obj.GetComponent<Renderer>());
        obj = GirlBase.transform.FindChild("head09");
        HeadSet.Add(obj.GetComponent<Renderer>());
        obj = GirlBase.transform.FindChild("head10");
        HeadSet.Add(obj.GetComponent<Renderer>());
        obj = GirlBase.transform.FindChild("head11");
        HeadSet.Add(obj.GetComponent<Renderer>());

        Transform mune = GirlBase.transform.FindChild("Hips/Spine/Chest/Chest_branch");

        Base = GirlBase.transform.FindChild("Hips");
        HipR = Base.transform.FindChild("RightUpperLeg");
        HipL = Base.transform.FindChild("LeftUpperLeg");
        LegR = HipR.transform.FindChild("RightLowerLeg");
        LegL = HipL.transform.FindChild("LeftLowerLeg");
        FootR = LegR.transform.FindChild("RightFoot");
        FootL = LegL.transform.FindChild("LeftFoot");

        BustTop1 = mune.transform.FindChild("mune_top");
        BustTop2 = BustTop1.transform.FindChild("mune_top2");

        ArmR1 = mune.transform.FindChild("RightShoulder/RightUpperArm");
        ArmL1 = mune.transform.FindChild("LeftShoulder/LeftUpperArm");

        HeadB = mune.transform.FindChild("Chest1_branch/Head");
        MouthSize = HeadB.transform.FindChild("Face_branch");
        MouthU = MouthSize.transform.FindChild("MouthUpperTop");
        MouthD = MouthSize.transform.FindChild("MouthUnderTop");

        // Captured before any field_y offset is applied, so it stays the base for every later
        // placement.
        girls_pos = GirlBase.transform.position;

        // view_now is still false here, so all heads stay hidden. View(true) later shows index 1,
        // the head02 renderer.
        SetHead(1);
    }

    public void View(bool view)
    {
        view_now = view;
        Body.enabled = view;
        Face.enabled = view;
        Horn.enabled = view;
        Skirt.enabled = view;
        Bell.enabled = view;
        // Hiding keeps the head id, so the same head shows again.
        SetHead(target_head_id);
        // Disabling the Animator freezes the pose together with the renderers.
        GirlBase.GetComponent<Animator>().enabled = view;
    }

    public void ModelAnime()
    {
        // The bust value is capped at 50 for the sideways lean limits below. With integer
        // division, bust / 40 is 0 below 40 and 1 from 40 to 50.
        int bust = bust_size <= 50 ? bust_size : 50; 
        // Chest rise since the last call, scaled by -500. A rise of 0.002 gives dy = 1.
        float dy = (top_pos1 - BustTop1.position).y * -500;
        swing_wide = (swing_wide + swing_add) / 2;

        // The swing amplitude is four times larger in any state other than Walk.
        float wide = swing_wide * (CheckAnimeNow("Walk") ? 1 : 4);

        float wide_max = 15;
        // The amplitude is clamped to 15 degrees. arg1_x1 below uses a phase 5 radians ahead, so
        // the second bone lags the first.
        arg1_x =  Mathf.Sin(swing_time * Mathf.PI / 180) * (wide > wide_max ? wide_max : wide) * -1;
        arg1_x1 = Mathf.Sin(swing_time * Mathf.PI / 180 + 5) * (wide > wide_max ? wide_max : wide) * -1;
        // swing_add decays by 7% per call, so without new motion the swing dies out.
        swing_add = swing_wide * 0.93f;
        // The phase step is 10 minus ceil(swing_wide / 10). With swing_wide 0 it advances 10
        // degrees per call, and with 25 it advances 7, so wider swings cycle more slowly.
        swing_time = (swing_time + (10 - Mathf.CeilToInt(swing_wide / 10))) % 360;

        // The chest moved up, so dy is positive and is added to the swing, capped at bust_size /
        // 10. For example, bust_size 30 caps swing_add at 3.
        if ((top_pos1 - BustTop1.position).y < 0) {
            swing_add = swing_add + dy > bust_size / 10f ? bust_size / 10f : swing_add + dy;
        }
        
        if (((top_pos1 - BustTop1.position).x > 0)) {
            if (arg1_y < bust / 40) {
                arg1_y += 0.5f;
            }
        } else if (((top_pos1 - BustTop1.position).x < 0)) {
            if (arg1_y > bust / -40) {
                arg1_y -= 0.5f;
            }
        }

        // The base pitch is 70 degrees, plus the swing, plus a quarter of bust_rate. A bust_rate
        // of 40 adds 10 degrees.
        BustTop1.localEulerAngles = new Vector3(70 + arg1_x + bust_rate * 0.25f, 0, 0);
        BustTop2.localEulerAngles = new Vector3(arg1_x1, 0, 0);

        // Saved after the bones are posed, so the next call measures motion from this frame.
        top_pos1 = BustTop1.position;

        FaceAnime();
        // This call is non-forced, so sizes ease gradually and stay frozen during Walk.
        BodySetAnime(cloth_id, false);

        // Exponential smoothing with weight 1/11 on the new ground value. ForceFieldY skips this
        // step.
        field_y = (GetFieldY() + field_y * 10) / 11;
        GirlBase.transform.position = new Vector3(0, field_y, 0) + girls_pos;

        AnimeState();
    }
    float GetFieldY()
    {
        // Hip height above the lower of the two feet, minus 5.
        return -5 + Base.position.y - (FootL.position.y < FootR.position.y ? FootL.position.y : FootR.position.y);
    }

    /// <summary>
    /// Snaps the ground offset without smoothing. The position itself changes only at the next
    /// ModelAnime.
    /// </summary>
    public void ForceFieldY()
    {
        field_y = GetFieldY();
    }

    /// <summary>
    /// Snaps all eased sizes to their targets and refreshes the face at once.
    /// </summary>
    public void ForceSetAnime()
    {
        BodySetAnime(cloth_id, true);
        FaceAnime();
    }

    /// <summary>
    /// Fires a queued trigger only when it differs from the last one fired. A repeat only bumps
    /// action_counter. Either way the queue is cleared, so a trigger fires at most once per queued
    /// call.
    /// </summary>
    public void AnimeState()
    {
        if (action != string.Empty) {
            if (pre_action != action) {
                GirlBase.GetComponent<Animator>().SetTrigger(action);
                pre_action = action;
                action = string.Empty;
                action_counter = 1;
                // -1 selects the final else branch of FaceAnime, unless SetFace, which runs next,
                // matches the current state and picks another mode.
                talk_mode = -1;
            } else {
                action_counter++;
                action = string.Empty;
            }
        }
        SetFace();
    }

    public void Anime(string act)
    {
        // Only queues the trigger, and a later call before AnimeState overwrites it. AnimeState
        // skips it if it equals the last trigger fired.
        action = act;
    }

    public void AnimeReset(string act)
    {
        GirlBase.GetComponent<Animator>().ResetTrigger(act);
    }

    /// <summary>
    /// Clears ten named triggers, restores the speed to 1 and drops the queued action. pre_action
    /// is kept, so queuing the last fired trigger again only bumps action_counter.
    /// </summary>
    public void AnimeResetAll()
    {
        GirlBase.GetComponent<Animator>().ResetTrigger("Milk");
        GirlBase.GetComponent<Animator>().ResetTrigger("MilkEnd");
        GirlBase.GetComponent<Animator>().ResetTrigger("Walk");
        GirlBase.GetComponent<Animator>().ResetTrigger("WalkEnd");
        GirlBase.GetComponent<Animator>().ResetTrigger("Eat");
        GirlBase.GetComponent<Animator>().ResetTrigger("EatEnd");
        GirlBase.GetComponent<Animator>().ResetTrigger("Wait");
        GirlBase.GetComponent<Animator>().ResetTrigger("WaitEnd");
        GirlBase.GetComponent<Animator>().ResetTrigger("Big");
        GirlBase.GetComponent<Animator>().ResetTrigger("BigEnd");
        GirlBase.GetComponent<Animator>().speed = 1;

        action = string.Empty;
    }

    public bool CheckAnimeNow(string act)
    {
        // Compares the full path hash of layer 0 with "Base." + act, so act must be a state name
        // on that layer.
        return (GirlBase.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base." + act));
    }

    /// <summary>
    /// Starts at 2, the Walk mouth cycle, until SetFace or AnimeState changes it.
    /// </summary>
    int talk_mode = 2;

    /// <summary>
    /// Maps the current state to a talk mode: Eat 1, Walk 2, MilkWait 3, Milk 4, Big 6, Wait uses
    /// the event values. Any other state leaves talk_mode unchanged.
    /// </summary>
    public void SetFace()
    {
        AnimatorStateInfo state = GirlBase.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

        if (state.fullPathHash == Animator.StringToHash("Base.Eat")) {
            face_pattern = 0;
            ChangeTalkMode(1, state.fullPathHash);
        } else if (state.fullPathHash == Animator.StringToHash("Base.Walk")) {
            face_pattern = 0;
            ChangeTalkMode(2, state.fullPathHash);
        } else if (state.fullPathHash == Animator.StringToHash("Base.MilkWait")) {
            ChangeTalkMode(3, state.fullPathHash);
            // Clearing pre_action in MilkWait lets the next queued trigger fire even if it repeats
            // the last one.
            pre_action = string.Empty;
        } else if (state.fullPathHash == Animator.StringToHash("Base.Milk")){
            ChangeTalkMode(4, state.fullPathHash);
        } else if (state.fullPathHash == Animator.StringToHash("Base.Big")) {
            face_pattern = 1;

            ChangeTalkMode(6, state.fullPathHash);
        } else if (state.fullPathHash == Animator.StringToHash("Base.Wait")) {
            face_pattern = event_face;
            ChangeTalkMode(event_talk, state.fullPathHash);
        }

    }

    public void ForceChangeTalkMode(int face, int talk)
    {
        // Stored only. These values take effect only while SetFace sees the Wait state.
        event_face = face;
        event_talk = talk;
    }

    public void WalkSpeed(float speed)
    {
        // Applies to every state until AnimeResetAll sets the speed back to 1.
        GirlBase.GetComponent<Animator>().speed = speed;
    }

    public void SetCloth(int num)
    {
        cloth_id = num;
    }

    public void BodySetAnime(int cloth, bool force)
    {
        // ModelAnime passes cloth_id back in, so only outside callers change the cloth here.
        cloth_id = cloth;

        if (force) {
            bust_anime_on = false;
            body_anime_on = false;
            leg_anime_on = false;
            bust_rate = bust_size;
            body_rate = body_size;
            leg_rate  = leg_size;
        }
        // Nothing changes during Walk: rates, bone scales and textures all hold until the state
        // changes.
        if (CheckAnimeNow("Walk")) {

        } else {
            if (bust_anime_on) {
                // Overshoot phase: the rate eases 1/16 of the way toward size+60 until it passes
                // size+50. For example, with bust_size 30 and bust_rate 30, the first step is (90
                // + 450) / 16 = 33.75.
                if (bust_size + 50 > bust_rate) {
                    bust_rate = (bust_size + 60 + bust_rate * 15) / 16;
                } else {
                    bust_anime_on = false;
                }
            } else {
                // Settling: the rate moves 1/9 of the way to the target. A rate of 80 with a
                // target of 30 becomes (30 + 640) / 9 ≈ 74.4.
                bust_rate = (bust_size + bust_rate * 8) / 9;
            }

            if (body_anime_on) {
                // The same overshoot as the bust, but toward size+10, ending past size+5, with
                // weight 1/11.
                if (body_size + 5 > body_rate) {
                    body_rate = (body_size + 10 + body_rate * 10) / 11;
                } else {
                    body_anime_on = false;
                }
            } else {
                body_rate = (body_size + body_rate * 8) / 9;
            }

            if (leg_anime_on) {
                if (leg_size + 5 > leg_rate) {
                    leg_rate = (leg_size + 10 + leg_rate * 10) / 11;
                } else {
                    leg_anime_on = false;
                }
            } else {
                leg_rate = (leg_size + leg_rate * 8) / 9;
            }

            // Each bone position and scale is a base value plus a per-100 increment times the
            // rate, so a rate of 100 adds the full second vector.
            BustTop1.localPosition = new Vector3(-0.001f, -0.0178f, 0.03f) + new Vector3(0f, -0.0052f, 0.022f) / 100 * bust_rate;
            BustTop2.localPosition = new Vector3(-0.003f, 0.062f, 0) + new Vector3(0, 0.008f, 0.005f) / 100 * bust_rate;

            BustTop1.localScale = new Vector3(0.9f, 1.0f, 0.8f) + new Vector3(0.13f, 0.1f, 0.3f) / 100 * bust_rate;
            BustTop2.localScale = new Vector3(0.9f, 0.2f, 0.8f) + new Vector3(0.3f, 0.9f, 0.3f) / 100 * bust_rate;

            HipR.localScale = new Vector3(1, 1, 1) + new Vector3(0, 0.15f, 0) / 100 * leg_rate;
            HipL.localScale = new Vector3(1, 1, 1) + new Vector3(0, 0.15f, 0) / 100 * leg_rate;

            LegR.localScale = new Vector3(1, 1, 1) + new Vector3(0, 0.5f, 0) / 100 * leg_rate;
            LegL.localScale = new Vector3(1, 1, 1) + new Vector3(0, 0.5f, 0) / 100 * leg_rate;

            ArmR1.localScale = new Vector3(1, 0.8f, 1) + new Vector3(0, 0.2f, 0) / 100 * body_rate;
            ArmL1.localScale = new Vector3(1, 0.8f, 1) + new Vector3(0, 0.2f, 0) / 100 * body_rate;

            // The hips scale from 0.6 at body_rate 0 to 1.0 at 100, while the head shrinks from
            // 1.1 to 0.9.
            Base.localScale = new Vector3(0.6f, 0.6f, 0.6f) + new Vector3(0.4f, 0.4f, 0.4f) / 100 * body_rate;
            HeadB.localScale = new Vector3(1.1f, 1.1f, 1.1f) - new Vector3(0.2f, 0.2f, 0.2f) / 100 * body_rate;

            // The sheet holds four cells per row. cloth_id * 4 lands in column 0 of row cloth_id,
            // and a bust_size of 35 or less moves to column 1.
            TexSet(Body, cloth_id * 4 + (bust_size > 35 ? 0 : 1), true, 512, 256, 4);
            TexSet(Skirt, cloth_id * 4, true, 512, 256, 4);
        }
    }

    public void LegSet(int leg)
    {
        // The overshoot is triggered only by a change of value. Setting the same value again does
        // nothing.
        if (leg_size != leg) leg_anime_on = true;
        leg_size = leg;
    }

    public void LegFrag()
    {
        leg_anime_on = true;
    }

    public void BustSet(int bust)
    {
        // Only an increase triggers the overshoot, and it also seeds swing_add with the old size /
        // 10 so the chest swings.
        if (bust_size < bust) {
            bust_anime_on = true;
            swing_add = bust_size / 10f;
        }
        bust_size = bust;

    }

    public void BustFrag()
    {
        bust_anime_on = true;
    }

    public void BodySet(int body)
    {
        if (body_size != body) body_anime_on = true;
        body_size = body;

    }

    public void BodyFrag()
    {
        body_anime_on = true;
    }

    int target_head_id;

    /// <summary>
    /// Shows only the head at index id, and only while visible, so View(true) shows the stored head
    /// again. A value of -1 hides all of them.
    /// </summary>
    public void SetHead(int id)
    {
        target_head_id = id;
        for (int i = 0; i < HeadSet.Count; i++) {
            Head = (Renderer)HeadSet[i];
            Head.enabled = (id == i && view_now);
        }
    }

    public void SetHair(int num)
    {
        // A head id of -1 takes its hair texture from index 0.
        Head = (Renderer)HeadSet[target_head_id < 0 ? 0 : target_head_id];
        // Hair cells are 160 by 256 with 12 per row, read in row order.
        TexSet(Head, num, true, 160, 256, 12);
    }

    /// <summary>
    /// Same effect as FaceSet. The stored id is read by EyeAnime and EyeSet.
    /// </summary>
    public void SetFace(int num)
    {
        face_id = num;
    }

    public void FaceSet(int id)
    {
        face_id = id;
    }

    /// <summary>
    /// Countdown shared by all talk modes. It is not reset on a mode change, so a new mode starts
    /// from the leftover value.
    /// </summary>
    int anime_wait;
    int talk_counter = 0;
    int voice_id = 0;


    void FaceAnime()
    {
        
        // Each mode counts anime_wait down to a floor, then advances voice_id and resets to 10.
        // With floor 0 a pose holds 11 calls, with -10 it holds 21, and with -50 it holds 61.
        if (talk_mode == 0) {
            if (anime_wait > -10) {
                anime_wait--;
            } else {
                talk_counter++;
                anime_wait = 10;
                voice_id = (voice_id + 1) % 5;
            }
            MouthSet(voice_id);
        } else if (talk_mode == 1) {
            if (anime_wait > 0) {
                anime_wait--;
            } else {
                talk_counter++;
                anime_wait = 10;
                voice_id = (voice_id + 1) % 9;
            }
            MouthSet(voice_id + 10);

            // talk_counter resets only on a state change, so this queues EatEnd after the eighth
            // pose advance in Eat. Repeat queuing while the counter stays at 8 fires only once,
            // because of pre_action.
            if (talk_counter == 8) Anime("EatEnd");

        } else if (talk_mode == 2) {
            if (anime_wait > 0) {
                anime_wait--;
            } else {
                talk_counter++;
                anime_wait = 10;
                voice_id = (voice_id + 1) % 9;
            }
            MouthSet(voice_id + 30);
            EyeAnime();
        } else if (talk_mode == 3) {
            if (anime_wait > -50) {
                anime_wait--;
            } else {
                talk_counter++;
                anime_wait = 10;
                voice_id = (voice_id + 1) % 5;
            }
            MouthSet(voice_id + 20);
            EyeAnime();
        } else if (talk_mode == 4) {
            if (anime_wait > 0) {
                anime_wait--;
            } else {
                talk_counter++;
                anime_wait = 10;
                voice_id = (voice_id + 1) % 5;
            }
            MouthSet(voice_id + 40);
        } else if (talk_mode == 5) {
            if (anime_wait > 0) {
                anime_wait--;
            } else {
                talk_counter++;
                anime_wait = 10;
                voice_id = (voice_id + 1) % 9;
            }
            MouthSet(voice_id + 50);
            EyeAnime();
        } else if (talk_mode == 6) {
            if (anime_wait > -50) {
                anime_wait--;
            } else {
                talk_counter++;
                anime_wait = 10;
                voice_id = (voice_id + 1) % 5;
            }
            MouthSet(voice_id + 20);
            EyeAnime();
        } else if (talk_mode == 7) {
            MouthSet(31);
            EyeAnime();
        } else if (talk_mode == 8) {
            if (anime_wait > 0) {
                anime_wait--;
            } else {
                talk_counter++;
                anime_wait = 10;
                voice_id = (voice_id + 1) % 7;
            }
            MouthSet(voice_id + 50);
            EyeAnime();
        } else {
            // Idle cycle of 300 calls: EyeSet(true) at 290, mouth 20 at 260, then mouth 14,
            // EyeSet(false) and a restart. A negative leftover value jumps straight to the
            // restart.
            anime_wait--;
            if (anime_wait == 290) EyeSet(true);
            if (anime_wait == 260) MouthSet(20);
            if (anime_wait <= 0) {
                MouthSet(14);
                EyeSet(false);
                anime_wait = 300;
            }
        }
        // Each call closes half the gap between the shown and target values, so three calls cover
        // 87.5%. The t_ scales start at zero, so the mouth grows in over the first calls.
        t_m_u_rot = (t_m_u_rot + m_u_rot) / 2;
        t_m_u_scale = (t_m_u_scale + m_u_scale) / 2;
        t_m_u_pos = (t_m_u_pos + m_u_pos) / 2;

        t_m_d_rot = (t_m_d_rot + m_d_rot) / 2;
        t_m_d_scale = (t_m_d_scale + m_d_scale) / 2;
        t_m_d_pos = (t_m_d_pos + m_d_pos) / 2;

        t_m_b_scale = (t_m_b_scale + m_b_scale) / 2;
        t_m_b_pos = (t_m_b_pos + m_b_pos) / 2;

        MouthU.localEulerAngles = t_m_u_rot;
        MouthU.localScale = t_m_u_scale;
        MouthU.localPosition = t_m_u_pos;

        MouthD.localEulerAngles = t_m_d_rot;
        MouthD.localScale = t_m_d_scale;
        MouthD.localPosition = t_m_d_pos;

        MouthSize.localScale = t_m_b_scale;
        MouthSize.localPosition = t_m_b_pos;
    }

    int motion_now = -1;

    void ChangeTalkMode(int num, int motion_name)
    {
        talk_mode = num;
        // talk_counter resets only when the Animator state hash changes, not when the mode number
        // changes.
        if (motion_name != motion_now) {
            talk_counter = 0;
            motion_now = motion_name;
        }
    }

    /// <summary>
    /// Target mouth pose. MouthSet rebuilds these values and FaceAnime blends the t_ fields toward
    /// them.
    /// </summary>
    private Vector3 m_b_pos = new Vector3(0, 0.0078f, 0.047f);
    private Vector3 m_b_scale = new Vector3(1, 1, 1);
    private Vector3 m_u_pos = new Vector3(0, 0.0108f, -0.0327f);
    private Vector3 m_u_rot = new Vector3(293, 0, 0);
    private Vector3 m_u_scale = new Vector3(1, 1, 1);
    private Vector3 m_d_pos = new Vector3(0, 0.0133f, -0.0185f);
    private Vector3 m_d_rot = new Vector3(343, 0, 0);
    private Vector3 m_d_scale = new Vector3(1, 1, 1);

    /// <summary>
    /// Default pose that MouthSet copies into the targets before applying a case.
    /// </summary>
    private Vector3 d_m_b_pos = new Vector3(0, 0.0078f, 0.047f);
    private Vector3 d_m_b_scale = new Vector3(1, 1, 1);
    private Vector3 d_m_u_pos = new Vector3(0, 0.0108f, -0.0327f);
    private Vector3 d_m_u_rot = new Vector3(293, 0, 0);
    private Vector3 d_m_u_scale = new Vector3(1, 1, 1);
    private Vector3 d_m_d_pos = new Vector3(0, 0.0133f, -0.0185f);
    private Vector3 d_m_d_rot = new Vector3(333, 0, 0);
    private Vector3 d_m_d_scale = new Vector3(1, 1, 1);

    /// <summary>
    /// Pose currently applied to the mouth transforms.
    /// </summary>
    private Vector3 t_m_b_pos = new Vector3(0, 0, 0);
    private Vector3 t_m_b_scale = new Vector3(0, 0, 0);
    private Vector3 t_m_u_rot = new Vector3(0,0, 0);
    private Vector3 t_m_u_pos = new Vector3(0, 0.0108f, -0.0327f);
    private Vector3 t_m_u_scale = new Vector3(0, 0, 0);
    private Vector3 t_m_d_pos = new Vector3(0, 0.0133f, -0.0185f);
    private Vector3 t_m_d_rot = new Vector3(0, 0, 0);
    private Vector3 t_m_d_scale = new Vector3(0, 0, 0);

    void Mrot(float u_r_x, float d_r_x)
    {
        float u_r_y = 0;
        float u_r_z = 0;

        float d_r_y = 0;
        float d_r_z = 0;

        // Maps negative angles into 0 to 360 so that halfway blending moves toward the same angle
        // range as the defaults, for the upper and the lower jaw.
        u_r_x = u_r_x < 0 ? 360 + u_r_x : u_r_x;
        u_r_y = u_r_y < 0 ? 360 + u_r_y : u_r_y;
        u_r_z = u_r_z < 0 ? 360 + u_r_z : u_r_z;

        d_r_x = d_r_x < 0 ? 360 + d_r_x : d_r_x;
        d_r_y = d_r_y < 0 ? 360 + d_r_y : d_r_y;
        d_r_z = d_r_z < 0 ? 360 + d_r_z : d_r_z;

        m_u_rot = new Vector3(u_r_x,u_r_y,u_r_z);
        m_d_rot = new Vector3(d_r_x,d_r_y,d_r_z);

    }

    /// <summary>
    /// Only x on the base, and x and y on the jaws, can vary. The other components stay 1.
    /// </summary>
    void Mscale(float b_s_x, float u_s_x, float u_s_y, float d_s_x, float d_s_y)
    {

        m_b_scale = new Vector3(b_s_x, 1, 1);
        m_u_scale = new Vector3(u_s_x, u_s_y, 1);
        m_d_scale = new Vector3(d_s_x, d_s_y, 1);
    }

    void MposB(float p_x,float p_y,float p_z)
    {   
        m_b_pos = new Vector3(p_x , p_y, p_z);
    }

    void MposU(float p_x,float p_y,float p_z)
    {
        m_u_pos = new Vector3(p_x, p_y, p_z);
    }

    void MposD(float p_x, float p_y, float p_z)
    {
        m_d_pos = new Vector3(p_x , p_y, p_z);
    }

    public void MouthSet(int id)
    {
        // Resetting to the defaults first means each case only sets what differs. An id with no
        // case, such as 1 to 9, shows the defaults.
        m_u_rot = d_m_u_rot;
        m_u_scale = d_m_u_scale;
        m_u_pos = d_m_u_pos;

        m_d_rot = d_m_d_rot;
        m_d_scale = d_m_d_scale;
        m_d_pos = d_m_d_pos;

        m_b_pos = d_m_b_pos;
        m_b_scale = d_m_b_scale;

        if (id == 0) Mrot(-67, -17);

        if (id == 10) {
            Mrot(-63, -15);
            Mscale(1, 1, 1, 1, 1);
            // EyeSet here changes the face texture at once. Mode 1 never calls EyeAnime, so these
            // choices hold for ids 10 to 18.
            EyeSet(true);
        }

        if (id == 11) {
            Mrot(-67, -10);
            Mscale(1, 1, 1, 1, 1);
            EyeSet(true);
        }

        if (id == 12) {
            Mrot(-73, -13);
            Mscale(0.8f, 1, 1, 1, 1);
            EyeSet(false);
        }

        if (id == 13) {
            Mrot(-63, -15);
            Mscale(0.8f, 1, 1, 1, 1);
            EyeSet(true);
        }

        if (id == 14) {
            Mrot(-45, -65);
            Mscale(1, 1, 1, 1, 1);
            EyeSet(true);
        }

        if (id == 15) {
            Mrot(-55, -45);
            Mscale(0.8f, 1, 1, 1, 1);
            EyeSet(true);
        }

        if (id == 16) {
            Mrot(-45, -65);
            Mscale(1, 1, 1, 1, 1);
            EyeSet(true);
        }

        if (id == 17) {
            Mrot(-55, -45);
            Mscale(0.8f, 1, 1, 1, 1);
            EyeSet(true);
        }

        if (id == 18) {
            Mrot(-67, -17);
            Mscale(1, 1, 1, 1, 1);
            EyeSet(true);
        }

        //ミルクモード
        if (id == 20) {
            // Ids 20 to 24 all give the same pose.
            Mrot(-70, -68);
            Mscale(0.7f, 0.9f, 1, 1, 0.6f);
            MposB(0,0.0078f,0.0473f);
            MposU(0, 0.013f, -0.03f);
            MposD(0, 0.024f, -0.019f);
        }

        if (id == 21) {
            Mrot(-70, -68);
            Mscale(0.7f, 0.9f, 1, 1, 0.6f);
            MposB(0, 0.0078f, 0.0473f);
            MposU(0, 0.013f, -0.03f);
            MposD(0, 0.024f, -0.019f);
        }

        if (id == 22) {
            Mrot(-70, -68);
            Mscale(0.7f, 0.9f, 1, 1, 0.6f);
            MposB(0, 0.0078f, 0.0473f);
            MposU(0, 0.013f, -0.03f);
            MposD(0, 0.024f, -0.019f);
        }

        if (id == 23) {
            Mrot(-70, -68);
            Mscale(0.7f, 0.9f, 1, 1, 0.6f);
            MposB(0, 0.0078f, 0.0473f);
            MposU(0, 0.013f, -0.03f);
            MposD(0, 0.024f, -0.019f);
        }

        if (id == 24) {
            Mrot(-70, -68);
            Mscale(0.7f, 0.9f, 1, 1, 0.6f);
            MposB(0, 0.0078f, 0.0473f);
            MposU(0, 0.013f, -0.03f);
            MposD(0, 0.024f, -0.019f);
        }

        //お散歩モード
        if (id == 30) {
            Mrot(-67, -17);
        }

        if (id == 31) {
            Mrot(-50, -55);
            Mscale(0.8f, 1, 1, 1, 1);
        }

        if (id == 32) {
            Mrot(-45, -65);
        }

        if (id == 33) {
            Mrot(-67, -17);
        }

        if (id == 34) {
            Mrot(-67, -17);
        }

        if (id == 35) {
            Mrot(-67, -17);
        }

        if (id == 36) {
            Mrot(-67, -17);
        }

        if (id == 37) {
            Mrot(-67, -17);
        }

        if (id == 38) {
            Mrot(-67, -17);
        }

        if (id == 40) {
            // Ids 40 to 44 are the mode 4 cycle, and each also sets the eye cell through EyeSet.
            Mrot(-45, -65);
            Mscale(0.7f, 1, 1, 1, 1);
            EyeSet(false);
        }

        if (id == 41) {
            Mrot(-45, -65);
            Mscale(0.6f, 1, 1, 1, 1);
            EyeSet(false);
        }

        if (id == 42) {
            Mrot(-45, -65);
            Mscale(0.7f, 1, 1, 1, 1);
            EyeSet(false);
        }

        if (id == 43) {
            Mrot(-45, -65);
            Mscale(0.7f, 1, 1, 1, 1);
            EyeSet(false);
        }

        if (id == 44) {
            Mrot(-45, -65);
            Mscale(0.7f, 1, 1, 1, 1);
            EyeSet(false);
        }

        if (id == 50) {
            Mrot(-67, -17);
        }

        if (id == 51) {
            Mrot(-45, -65);
        }

        if (id == 52) {
            Mrot(-67, -17);
        }

        if (id == 53) {
            Mrot(-45, -65);
        }

        if (id == 54) {
            Mrot(-67, -17);
        }

        if (id == 55) {
            Mrot(-67, -17);
        }

        if (id == 56) {
            Mrot(-67, -17);
        }

        if (id == 57) {
            Mrot(-67, -17);
        }

        if (id == 58) {
            Mrot(-67, -17);
        }

        if (id == 60) {
            // FaceAnime offsets reach at most 58, so this case is used only by a direct MouthSet
            // call.
            Mrot(-50, -55);
            Mscale(0.8f, 1, 1, 1, 1);
            MposU(0, 0.013f, -0.03f);
            MposD(0, 0.024f, -0.019f);
        }
    }

    public void EyeAnime()
    {
        
        // Counts down from a random start of 10 to 299 to -10. While the value is at or below 0,
        // about 11 calls, the +11 cell shows, then a new random start is drawn.
        if (eye_anime_wait > -10) {
            eye_anime_wait--;
        } else {
            eye_anime_wait = Random.Range(10, 300);
        }
        // With right_turn false, num / 11 picks the column and num % 11 the row. For face_id 1 and
        // pattern 0 the cell is column 0, row 1, and its +11 twin is column 1, row 1.
        TexSet(Face, face_id + face_pattern * 22 + (eye_anime_wait <= 0 ? 11 : 0), false, 192, 152, 11);
    }

    public void EyeSet(bool set_on)
    {
        // Same cell choice as EyeAnime, with true showing the base cell and false the +11 cell.
        TexSet(Face, face_id + face_pattern * 22 + (!set_on ? 11 : 0), false, 192, 152, 11);
    }

    void TexSet(Renderer Obj, int num, bool right_turn, int n_x, int n_y, int length)
    {
        Vector2 offset;
        int turn_num = 0;

        // A negative num is lifted into range by whole runs, and turn_num is then subtracted from
        // the row so the cell lands above row zero. Example: num -1, length 4 gives turn_num 1 and
        // num 3, so the cell is column 3, row -1.
        if (right_turn && num < 0) {
            turn_num = Mathf.CeilToInt(num * -1f / length);
            num = num + (length * turn_num);
        }

        if (right_turn) {
            // Example: num 9, length 4, cells 512 by 256 give column 1 and row 2, an offset of
            // (0.25, -0.25). Rows go in the negative v direction.
            offset = new Vector2((n_x / size) * (num % length), -1 * (n_y / size) * (Mathf.FloorToInt(num / length) - turn_num));
        } else {
            offset = new Vector2((n_x / size) * Mathf.FloorToInt(num / length), -1 * (n_y / size) * (num % length));
        }

        // Renderer.material gives this renderer its own material instance, so other renderers
        // sharing the material keep their offset.
        Obj.material.SetTextureOffset("_MainTex", offset);

    }
    /// <summary>
    /// Divisor that turns cell sizes in pixels into texture-offset fractions, for example 512 /
    /// 2048 = 0.25.
    /// </summary>
    float size = 2048;
}
