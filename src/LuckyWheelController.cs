/*
 * Runs a prize wheel UI with a four-hour cooldown between spins, kept as a formatted timestamp in
 * PlayerPrefs. Awake writes the prize labels and lays them around the rim, and OnEnable and
 * SetupWheel reset the wheel and enable the spin button only once the cooldown has passed.
 * StartRotation records the spin and sets rotationStatus to started. Update then accelerates the
 * wheel for a random time, decelerates it, and stops it when its angle falls on a slot. The win
 * adds money, reschedules four reminder notifications and sets rotationStatus back to ended, which
 * makes Update idle again.
 */
using System;
using System.Globalization;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LuckyWheelController : MonoBehaviour
{
    public UIController uiController;
    public GameObject luckyWheel;
    public TextMeshProUGUI[] wheelTexts;
    public RectTransform luckyWheelRT;

    public Button spinButton;

    public Image shine;
    public GameObject alert;

    /// <summary>
    /// Accumulated wheel angle that RotateWheel advances; its z angle is what Update matches
    /// against the slot angles.
    /// </summary>
    Quaternion targetRotation;

    public Image topPicakImg;
    //Rotation of wheel sprite
    float zRotationCurrentSpeed;
    /// <summary>
    /// Speeds are in units of 1/50 degree per frame in RotateWheel, so the 700 cap turns the wheel
    /// 14 degrees per frame; the minimum is left at 0, the stopped value.
    /// </summary>
    float zRotationSpeedMin;
    float zRotationSpeedMax = 700;
    /// <summary>
    /// Added per frame while accelerating and subtracted while decelerating: from 0 it takes 32
    /// frames to reach the cap (32 × 22 = 704, clamped to 700).
    /// </summary>
    float zRotationStep = 22;

    float[] zRotationNumberAngle;
    /// <summary>
    /// 24 degrees per slot, so the 15 slots fill exactly 360 degrees.
    /// </summary>
    float zRotationItemStep = 24;

    /// <summary>
    /// Spin duration bounds in milliseconds; rotationTime counts down from a value between them.
    /// </summary>
    int rotationTimeMin = 2500;
    int rotationTimeMax = 5500;
    float rotationTime;
    /// <summary>
    /// False during the accelerating phase; Update sets it true when rotationTime runs out, which
    /// starts deceleration.
    /// </summary>
    public bool stoppedRotation = true;
    /// <summary>
    /// Label tilt for slot 0; each later label is turned 24 degrees further clockwise, as is its
    /// position in PlaceTextsOnWheel, so every label keeps the same tilt relative to its spoke.
    /// </summary>
    float firstTextZRotation = 75;

    int winIndex;

    /// <summary>
    /// Slot i holds prize[i]; GetPrize must list the same values in the same order, and wheelTexts
    /// may not be longer than this array.
    /// </summary>
    int[] prize = new int[] { 100, 5000, 12000, 2000, 500, 10000, 4000, 9000, 200, 7000, 1000, 15000, 700, 3000, 25000 };
    float wheelRadius;

    /// <summary>
    /// Values for rotationStatus; Update does nothing while it equals ROT_ENDED.
    /// </summary>
    public static int ROT_STARTED = 0;
    public static int ROT_ENDED = 1;

    public int rotationStatus;

    public void Awake()
    {
        spinButton.interactable = true;
        // Text i gets prize i, so the label order matches the slot order used when paying out.
        for (int i = 0; i < wheelTexts.Length; i++)
        {
            wheelTexts[i].text = Utils.FormatNumber(prize[i]);
            float z = firstTextZRotation - (i * zRotationItemStep);
            wheelTexts[i].transform.rotation = Quaternion.Euler(0, 0, z);
        }

        // The 0.965 factor keeps the labels a little inside the rim.
        wheelRadius = (luckyWheel.GetComponent<RectTransform>().rect.width / 2) * 0.965f;
        PlaceTextsOnWheel(wheelTexts.Length, wheelRadius, luckyWheelRT.anchoredPosition);
    }

    void OnEnable()
    {
        SetupWheel();
        // Set after SetupWheel so Update stays idle until StartRotation is called, even if the
        // object was disabled mid-spin.
        rotationStatus = ROT_ENDED;
    }

    void PlaceTextsOnWheel(int sliceCount, double radius, Vector2 center)
    {
        // calculate the angle between each slice
        float angleStep = -2.0f * Mathf.PI / sliceCount;

        // With 15 slices each step is -24 degrees, so slot 0 sits at 88 degrees, slot 1 at 64, and
        // so on clockwise; coordinates are truncated to whole units.
        for (int i = 0; i < sliceCount; i++)
        {
            // calculate the angle of the current slice
            float angle = angleStep * i;
            // start from the top, two degrees short of a quarter turn
            angle += (Mathf.PI / 2.0f) - (2.0f * Mathf.Deg2Rad);

            // calculate the positions of the texts from center, angle and radius
            int posX = (int)(center.x + radius * Mathf.Cos(angle));
            int posY = (int)(center.y + radius * Mathf.Sin(angle));
            Vector2 pos = new Vector2(posX, posY);

            // put the texts on the UI
            wheelTexts[i].GetComponent<RectTransform>().anchoredPosition = pos;
        }

        // Slot angles 0, 24 … 336: rotating the wheel counter-clockwise by slot i's angle carries
        // label i back to the 88-degree position slot 0 started at.
        zRotationNumberAngle = new float[15];
        for (int i = 0; i < zRotationNumberAngle.Length; i++)
        {
            zRotationNumberAngle[i] = i * zRotationItemStep;
        }
    }

    public void SetupWheel()
    {
        // Also resets the accumulated angle, so the next spin's slot angles are measured from the
        // unrotated wheel.
        targetRotation = Quaternion.Euler(0, 0, 0);
        luckyWheel.transform.rotation = targetRotation;

        if (ShowWheelToPlayer())
        {
            spinButton.interactable = true;
        }
        else
        {
            spinButton.interactable = false;
            rotationStatus = ROT_ENDED;
        }

        // Stop comes before Start so a re-enabled wheel doesn't stack a second alpha tween on the
        // shine.
        StopShineAnimation();
        StartShineAnimation();
    }

    public bool ShowWheelToPlayer()
    {
        DateTime currentTime = DateTime.Now;
        DateTime latestSpinTime;
        // The fallback parses to a time far in the past, so a player who has never spun gets an
        // enabled button; the format must match the one OnWheelSpin writes.
        latestSpinTime = DateTime.ParseExact(PlayerPrefs.GetString("LastDateSpin", "01/01/01 00:00:01"), "MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture);
        var difference = currentTime - latestSpinTime;
        // Hours since the last spin: with a last spin at 10:00, at 13:59 this is 3.98 and returns
        // false, and from 14:00 on it returns true.
        if ((difference.TotalMinutes / 60) >= 4)
        {
            return true;
        }
        return false;
    }

    void OnWheelSpin()
    {
        // Stored in the same format ShowWheelToPlayer parses.
        PlayerPrefs.SetString("LastDateSpin", DateTime.Now.ToString("MM/dd/yy H:mm:ss", CultureInfo.InvariantCulture));
        alert.SetActive(false);
    }

    public void StartRotation()
    {

        OnWheelSpin();
        spinButton.interactable = false;
        zRotationCurrentSpeed = 0;
        // The integer Random.Range excludes the maximum, so the duration is 2500 to 5499 ms.
        rotationTime = UnityEngine.Random.Range(rotationTimeMin, rotationTimeMax);

        stoppedRotation = false;
        // Turns the pointer image to -75 degrees; after 0.06 s it rocks between -75 and -68 every
        // 0.05 s until Update cancels the tween when the wheel stops.
        LeanTween.rotateZ(topPicakImg.gameObject, -75, 0.1f);
        rotationStatus = ROT_STARTED;

        LeanTween.value(topPicakImg.gameObject, -75, -68, 0.05f).setLoopPingPong().setOnUpdate((float z) =>
        {
            topPicakImg.transform.rotation = Quaternion.Euler(0, 0, z);
        }).setDelay(0.06f);
    }

    private void Update()
    {
        if (rotationStatus == ROT_ENDED) return;

        if (!stoppedRotation)
        {
            // deltaTime is in seconds; times 1000 gives milliseconds to match rotationTime.
            rotationTime -= Time.deltaTime * 1000;
            if (rotationTime <= 0)
            {
                stoppedRotation = true;
            }

            if (zRotationCurrentSpeed != zRotationSpeedMax)
            {
                zRotationCurrentSpeed += zRotationStep;
                if (zRotationCurrentSpeed > zRotationSpeedMax)
                {
                    zRotationCurrentSpeed = zRotationSpeedMax;
                }
            }
            RotateWheel(zRotationCurrentSpeed);
        }
        else
        {
            // Decelerating phase; once the speed equals zRotationSpeedMin this branch is skipped
            // and the wheel stays put.
            if (zRotationCurrentSpeed != zRotationSpeedMin)
            {
                // Any speed at or below 70 turns the wheel at most 1.4 degrees a frame, less than
                // the 2-degree slot window, so the slow creep can't step over a slot; from 700, 29
                // steps of 22 bring it to 62.
                if (zRotationCurrentSpeed <= zRotationSpeedMax / 10)
                {
                    Vector3 angVec = targetRotation.eulerAngles;
                    if (angVec.z > 359) angVec.z -= 360;
                    for (int i = 0; i < zRotationNumberAngle.Length; i++)
                    {

                        // eulerAngles.z is in 0–360, read as -1–0 just below 360 so that slot 0
                        // gets the same window, and the slots sit at 0, 24, … 336.
                        if ((angVec.z >= (zRotationNumberAngle[i] - 1)) && (angVec.z <= (zRotationNumberAngle[i] + 1)))
                        {
                            // i is the slot whose label the rotation has carried back to slot 0's
                            // starting position.
                            int wonPrize = GetPrize(i);
                            print("lucky wheel price: " + wonPrize);
                            uiController.UpdateMoneyBarText(wonPrize);

                            GameProperties.AddMoney(wonPrize);
                            spinButton.interactable = false;
                            zRotationCurrentSpeed = zRotationSpeedMin;
                            var notificationIDs = new int[4];
                            // A nonzero first stored ID means reminders were scheduled by an
                            // earlier win; those are cancelled before new ones replace them.
                            if(GameProperties.wheelNotificationIDs[0] != 0){
                                for (int k = 0; k < GameProperties.wheelNotificationIDs.Length; k++)
                                {
                                    NotificationManager.Cancel(GameProperties.wheelNotificationIDs[k]);
                                }
                            }
                            // Notification text is built in the system language, and the game
                            // language is restored once the reminders are sent.
                            LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());
                            // Four reminders at 4, 8, 12 and 16 hours, the first matching the
                            // cooldown in ShowWheelToPlayer.
                            for (int j = 0; j < 4; j++)
                            {
                                var notification = new NotificationParams
                                {                                  
                                    Id = UnityEngine.Random.Range(1, Int32.MaxValue),
                                    Delay = TimeSpan.FromHours((j + 1) * 4),
                                    Title = LocalizationManager.i.GetText(LString.DONTMISSTHECHANCE),
                                    Message = LocalizationManager.i.GetText(LString.LUCKYWHEELNOTIFICATION),      
                                    Ticker = "Ticker",
                                    Sound = false,
                                    Vibrate = true,
                                    Light = true,
                                    SmallIcon = NotificationIcon.Bell,
                                    SmallIconColor = new Color(0, 0.5f, 0),
                                    LargeIcon = "app_icon",
                                };
                                notificationIDs[j] = NotificationManager.SendCustom(notification);
                                print(System.DateTime.Now + notification.Delay);
                                print(notification.Message + " " + notification.Title); 
                            }
                            // Saved so the next win can cancel these reminders.
                            GameProperties.SaveWheelNotifIDs(notificationIDs);
                            LocalizationManager.i.init(GameProperties.languages[GameProperties.languageIdx]);

                            zRotationCurrentSpeed = zRotationSpeedMin;
                            LeanTween.cancel(topPicakImg.gameObject);
                            LeanTween.rotateZ(topPicakImg.gameObject, 0, 0.25f).setEase(LeanTweenType.easeOutElastic);
                            // Ending here stops Update on later frames; the RotateWheel call below
                            // still runs this frame with speed 0, which leaves the angle
                            // unchanged.
                            rotationStatus = ROT_ENDED;

                            break;
                        }
                    }
                }
                else
                {
                    zRotationCurrentSpeed -= zRotationStep;
                }
                if (zRotationCurrentSpeed < zRotationSpeedMin)
                {
                    zRotationCurrentSpeed = zRotationSpeedMin;
                }
                RotateWheel(zRotationCurrentSpeed);
            }
        }
    }

    /// <summary>
    /// Returns the same values as the prize array for indexes 0 to 14, and 0 for any other index.
    /// </summary>
    int GetPrize(int idx)
    {
        int slotPrize = 0;
        switch (idx)
        {
            case 0:
                slotPrize = 100;
                break;
            case 1:
                slotPrize = 5000;
                break;
            case 2:
                slotPrize = 12000;
                break;
            case 3:
                slotPrize = 2000;
                break;
            case 4:
                slotPrize = 500;
                break;
            case 5:
                slotPrize = 10000;
                break;
            case 6:
                slotPrize = 4000;
                break;
            case 7:
                slotPrize = 9000;
                break;
            case 8:
                slotPrize = 200;
                break;
            case 9:
                slotPrize = 7000;
                break;
            case 10:
                slotPrize = 1000;
                break;
            case 11:
                slotPrize = 15000;
                break;
            case 12:
                slotPrize = 700;
                break;
            case 13:
                slotPrize = 3000;
                break;
            case 14:
                slotPrize = 25000;
                break;
            default:
                break;
        }
        return slotPrize;
    }

    void RotateWheel(float step)
    {
        // Advances speed/50 degrees about the z axis, counter-clockwise for a positive speed; a
        // speed of 700 gives 14 degrees.
        targetRotation *= Quaternion.AngleAxis(step / 50, Vector3.forward);
        // Unity clamps the Slerp factor to 1, so whenever deltaTime is at least 0.001 s the wheel
        // lands straight on targetRotation.
        luckyWheel.transform.rotation = Quaternion.Slerp(luckyWheel.transform.rotation, targetRotation, 1000 * Time.deltaTime);
    }


    void StartShineAnimation()
    {
        // The colour is copied once, so the tween changes only alpha and keeps the white that
        // StopShineAnimation set.
        Color col = shine.color;
        // Alpha goes from 1 to 0 in 0.6 s and back, repeating until StopShineAnimation cancels it.
        LeanTween.value(shine.gameObject, 1, 0, 0.6f).setRecursive(true).setLoopPingPong().setOnUpdate((float a) =>
         {
             col.a = a;
             shine.color = col;
         });
    }

    void StopShineAnimation()
    {
        LeanTween.cancel(shine.gameObject);
        // Opaque white, so the next fade starts from full alpha.
        Color shineColor = new Color32(255, 255, 255, 255);
        shine.color = shineColor;
    }

}
