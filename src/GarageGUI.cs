/*
 * Runs the garage screen. It loads each car's equipped setup and purchase state from saved data
 * and sizes both arrays to the instantiator's car count. It builds one physical car per entry and
 * shows one at a time: the selected car is dropped from above the camera while the previous one
 * drives off or is moved aside. Each selection refreshes the part-icon list, upgrade bars, paint
 * and attachments, the lock/price button and a fading name label. Purchases and equipped parts are
 * written back through Serialization and ValteRixPlayerPrefs.
 */
using System.Collections;
using UnityEngine;

public class GarageGUI : MonoBehaviour
{
    /// <summary>
    /// These six limits size the icon slots that InstantiateTopList fills and GenerateTopList steps
    /// over, in the order weapons, wheels, colors, accessories, strips, decals; 4+6+5+6+5+6 = 32,
    /// the length of topListPool.
    /// </summary>
    private const int maxAccessoryCount = 6;

    private const int maxColorCount = 5;

    private const int maxDecalCount = 6;

    private const int maxStripCount = 5;

    private const int maxWeaponCount = 4;

    private const int maxWheelCount = 6;

    [HideInInspector]
    public Money money;

    /// <summary>
    /// updateCar sets this when a new car starts dropping in. While it is true, arrow presses play
    /// no engine sound and a car that is switched away is snapped to x = -4.7. While it is false,
    /// Update pins the current car at x = -16.
    /// </summary>
    public bool falling = true;

    public GarageState garageState;

    public Transform[] carList;

    /// <summary>
    /// Equipped setup per car, indexed by car index (the instantiator's order), not by garage
    /// browse position.
    /// </summary>
    public CarData[] usedParts;

    /// <summary>
    /// Purchase state per car, with the same indexing as usedParts; new saves own only index 0, and
    /// index 8 onward is unlocked by defeated bosses.
    /// </summary>
    public CarOwnedData[] ownedParts;

    /// <summary>
    /// Masks over weapon and wheel indices, shared by every car; the saved default 1 sets only bit
    /// 0.
    /// </summary>
    public int ownedWeapons;

    public int ownedWheels;

    /// <summary>
    /// currentCar is a car index used for every per-car array; currentCarPos is the browse
    /// position, turned into a car index by MapGarageIndex and saved as "CurrentCar".
    /// </summary>
    public int currentCar;

    public int currentCarPos;

    public int usedWeaponIndex;

    public int usedWeaponLevel;

    public GameObject welrolinScreen;

    private GameObject mainCamera;

    private Vector3 rotationSpeed;

    public CarInstantiator carInstantiator;

    public GameObject[] upgradeBars;

    public GameObject decalIcon;

    public GameObject stripIcon;

    public GameObject accessoryIcon;

    public GameObject[] colorIcons;

    public GameObject[] weaponIcons;

    public GameObject[] wheelIcons;

    public GameObject unlock;

    public GameObject prerequisite;

    private int currentCarCost;

    public GameObject goButton;

    public UIScrollList topList;

    /// <summary>
    /// Holds the 32 list items built once by InstantiateTopList; GenerateTopList reuses them
    /// instead of creating new ones.
    /// </summary>
    private UIListItem[] topListPool = new UIListItem[32];

    public AudioClip[] engineSounds;

    /// <summary>
    /// Seconds left before the description label has fully shrunk away; ShowDescription sets it to
    /// 1.5.
    /// </summary>
    private float descriptionTime;

    /// <summary>
    /// Set by DismissCar so that Update stops pinning the car and lets it drive off; nothing in
    /// this class clears it.
    /// </summary>
    private bool dismissingCar;

    public Popup inappPopupPrefab;

    public UIPanelTab descriptionLabel;

    /// <summary>
    /// Returns the car's description upper-cased; when it is empty, the car object's name minus its
    /// last four characters.
    /// </summary>
    public string GetDescription(int carIndex)
    {
        string description = carInstantiator.GetCar(carIndex).description.ToUpper();
        if (description == string.Empty)
        {
            string carName = carInstantiator.GetCar(carIndex).fullCar.name;
            // Drops the last four characters of the object name; for example, a 10-character name
            // keeps its first 6. The name must be at least four characters long. This fallback is
            // not upper-cased.
            description = carName.Substring(0, carName.Length - 4);
        }
        return description;
    }

    public CarOwnedData GetCurrentCarOwnedParts()
    {
        // Loads lazily, so callers that run before Start still get a sized array.
        if (ownedParts == null || ownedParts.Length == 0)
        {
            LoadOwnedParts();
        }

        return ownedParts[currentCar];
    }

    private void Start()
    {
        garageState = GarageState.CarSelection;
        Woman.Instance.Hide();
        rotationSpeed = new Vector3(0f, 0f, -90f);
        mainCamera = GameObject.Find("Main Camera");
        // The order matters. Cars are built from usedParts, so it must be loaded first. The icon
        // pool must be filled before updateCar, whose ShowTopList draws items from it.
        LoadUsedParts();
        InstantiateAllCars();
        LoadOwnedParts();
        InstantiateTopList();
        int defeatedBossCount = ValteRixPlayerPrefs.GetInt("DefeatedBossCount", 0);
        // Marks the same indices as LoadOwnedParts: for 2 defeated bosses, indices 9 and 8.
        for (int i = defeatedBossCount; i > 0; i--)
        {
            ownedParts[i + 7].isCarOwned = true;
        }
        currentCarPos = ValteRixPlayerPrefs.GetInt("CurrentCar", 0);
        // The saved browse position is restored first and then mapped to the car index.
        currentCar = carInstantiator.MapGarageIndex(currentCarPos);
        usedWeaponIndex = ValteRixPlayerPrefs.GetInt("CurrentWeapon", 0);
        usedWeaponLevel = ValteRixPlayerPrefs.GetInt("WeaponLevel" + usedWeaponIndex);
        Input.multiTouchEnabled = false;
        if (GlobalVars.goToStageSelect)
        {
            // Skips straight to stage selection by invoking the Go button's handler.
            goButton.GetComponent<GoButton>().onClick();
        }
        // If the first car is not owned, the Go button is disabled and its first child's renderer
        // is shown; onUnlock reverses both.
        if (!ownedParts[0].isCarOwned)
        {
            goButton.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
            goButton.transform.GetChild(0).renderer.enabled = true;
        }
        if (GlobalVars.suggestion.Contains(" ") && GlobalVars.suggestion.StartsWith("Car"))
        {
            // Only the last character is parsed, so "Car 5" gives 5; the value is then applied as
            // a browse-position delta from currentCar.
            int suggestedCar = int.Parse(GlobalVars.suggestion.Substring(GlobalVars.suggestion.Length - 1));
            updateCar(suggestedCar - currentCar);
            GlobalVars.suggestion = string.Empty;
        }
        else
        {
            updateCar(0);
        }
        StartCoroutine(NotificationPaidCheck());
    }

    private IEnumerator NotificationPaidCheck()
    {
        // Asks only when the handler's paid count is positive.
        if (NotificationsHandler.paid > 0)
        {
            GameObject bear = new GameObject();
            Question question = bear.AddComponent<Question>();
            question.Set2Options("DOUBLE CASH IN THE NEXT 2 HOURS FOR A DOLLAR", "Warrior, this is your chance! Get double cash within the next 2 hours at the garage for only a dollar! Hell, it's about time for another race!", "Get double cash", "I don't want this");
            yield return StartCoroutine(question.Ask());
            // Answer 0 is the first option, "Get double cash", which starts a temporary-bonus
            // in-app purchase on a new object.
            if (question.answer == 0)
            {
                GameObject gameObject = new GameObject("TemporaryBonusInapp");
                AddCoins addCoins = gameObject.AddComponent<AddCoins>();
                addCoins.inappType = InappType.TEMPORARY_BONUS;
                addCoins.popupPrefab = inappPopupPrefab;
                addCoins.BuyInapp();
            }
            // Runs whichever option was chosen.
            NotificationsHandler.NotifyAskedForPayment();
        }
    }

    private void LoadOwnedParts()
    {
        ownedParts = Serialization.LoadCarOwnedData();
        // Pads a short save. New entries are unowned except index 0, and they own only their
        // initial color: for initialColor 2, colorsMask = 1 << 2 = 4. A longer save is cut down to
        // carCount. Kept entries are cloned.
        if (ownedParts.Length < carInstantiator.carCount)
        {
            CarOwnedData[] resized = new CarOwnedData[carInstantiator.carCount];
            int i;
            for (i = 0; i < ownedParts.Length; i++)
            {
                resized[i] = ownedParts[i].Clone();
            }
            for (; i < resized.Length; i++)
            {
                CarOwnedData carOwnedData = new CarOwnedData();
                carOwnedData.isCarOwned = i == 0;
                carOwnedData.decalsMask = 0;
                carOwnedData.stripsMask = 0;
                carOwnedData.colorsMask = 1 << carInstantiator.GetCar(i).initialColor;
                resized[i] = carOwnedData;
            }
            ownedParts = resized;
        }
        else if (ownedParts.Length > carInstantiator.carCount)
        {
            CarOwnedData[] resized = new CarOwnedData[carInstantiator.carCount];
            for (int i = 0; i < carInstantiator.carCount; i++)
            {
                resized[i] = ownedParts[i].Clone();
            }
            ownedParts = resized;
        }
        // Each defeated boss unlocks the next car from index 8 onward; with 3 defeated bosses,
        // cars 8, 9 and 10 are unlocked.
        int firstBossIndex = 8;
        int defeatedBossCount = ValteRixPlayerPrefs.GetInt("DefeatedBossCount", 0);
        for (int i = 0; i < defeatedBossCount; i++)
        {
            ownedParts[i + firstBossIndex].isCarOwned = true;
        }
        ownedWeapons = ValteRixPlayerPrefs.GetInt("OwnedWeapons", 1);
        ownedWheels = ValteRixPlayerPrefs.GetInt("OwnedWheels", 1);
    }

    /// <summary>
    /// Same padding and cutting as LoadOwnedParts. New entries have no upgrades or accessories, use
    /// the initial color and wheel 0, and store -1 for decal, strip and weapon.
    /// </summary>
    public void LoadUsedParts()
    {
        usedParts = Serialization.LoadCarData();
        if (usedParts.Length < carInstantiator.carCount)
        {
            CarData[] resized = new CarData[carInstantiator.carCount];
            int i;
            for (i = 0; i < usedParts.Length; i++)
            {
                resized[i] = usedParts[i].Clone();
            }
            for (; i < resized.Length; i++)
            {
                CarData carData = new CarData();
                carData.carIndex = i;
                carData.accessoriesMask = 0;
                carData.armorUpgradeLevel = 0;
                carData.boostUpgradeLevel = 0;
                carData.speedUpgradeLevel = 0;
                carData.colorIndex = carInstantiator.GetCar(i).initialColor;
                carData.decalIndex = -1;
                carData.stripIndex = -1;
                carData.weaponIndex = -1;
                carData.wheelIndex = 0;
                resized[i] = carData;
            }
            usedParts = resized;
        }
        else if (usedParts.Length > carInstantiator.carCount)
        {
            CarData[] resized = new CarData[carInstantiator.carCount];
            for (int i = 0; i < carInstantiator.carCount; i++)
            {
                resized[i] = usedParts[i].Clone();
            }
            usedParts = resized;
        }
    }

    /// <summary>
    /// Builds one car per usedParts entry, with array index equal to car index. The weapon uses
    /// usedWeaponIndex as it stands before Start reads the saved weapon.
    /// ApplyFromUsedPartsToCarTransform later reinstalls the weapon on the car being shown.
    /// </summary>
    private void InstantiateAllCars()
    {
        carList = new Transform[usedParts.Length];
        for (int i = 0; i < usedParts.Length; i++)
        {
            carList[i] = carInstantiator.InstantiateGarageCar(usedParts[i]);
            InstantiateWeapon(i, usedWeaponIndex);
            InstantiateWheel(i, usedParts[i].wheelIndex);
        }
    }


    private void onLeftArrow()
    {
        if (!falling)
        {
            // Plays a random engine clip only when no car is still dropping in.
            AudioSource.PlayClipAtPoint(engineSounds[Random.Range(0, engineSounds.Length)], Vector3.zero);
        }
        updateCar(-1);
    }

    private void onRightArrow()
    {
        if (!falling)
        {
            AudioSource.PlayClipAtPoint(engineSounds[Random.Range(0, engineSounds.Length)], Vector3.zero);
        }
        updateCar(1);
    }


    public void updateCar(int delta)
    {
        // Wraps in both directions. With 12 cars, position 0 and delta -1 give (0 - 1 + 12) % 12 =
        // 11. Deltas below minus the car count would give a negative remainder.
        currentCarPos = (currentCarPos + delta + carList.Length) % carList.Length;
        int nextCar = carInstantiator.MapGarageIndex(currentCarPos);
        ValteRixPlayerPrefs.SetInt("CurrentCar", currentCarPos);
        // Handles the outgoing car, still indexed by the old currentCar. If it was still falling
        // it is snapped aside; otherwise it accelerates away.
        if (falling)
        {
            carList[currentCar].position = new Vector3(-4.7f, carList[currentCar].position.y, carList[currentCar].position.z);
        }
        else
        {
            carList[currentCar].GetComponent<CarInput>().accelerate = 1f;
        }
        // The incoming car is made physical, placed 5 units above the camera at z = 10 with its
        // motion cleared, and given reverse throttle.
        carList[nextCar].rigidbody.isKinematic = false;
        Vector3 position = mainCamera.transform.position;
        position.y += 5f;
        position.z = 10f;
        carList[nextCar].transform.position = position;
        carList[nextCar].rigidbody.velocity = Vector3.zero;
        carList[nextCar].GetComponent<CarInput>().accelerate = -1f;
        carList[nextCar].rigidbody.angularVelocity = Vector3.zero;
        falling = true;
        
        // Only now does currentCar switch, so everything below refreshes for the new car.
        currentCar = carInstantiator.MapGarageIndex(currentCarPos);
        ShowTopList();
        for (int i = 0; i < upgradeBars.Length; i++)
        {
            upgradeBars[i].GetComponent<Upgrades>().LoadUpgradesFromUsedData();
        }
        ApplyFromUsedPartsToCarTransform();
        // A car's purchase price is the cost of the first entry in its speed-upgrade table.
        currentCarCost = carInstantiator.GetCar(currentCar).speedUpgradeTable[0].cost;
        SetLockStatus();
        Money.Instance.UpdateMoney(0);
        ShowDescription(GetDescription(currentCar));
    }

    private bool IsCarBoss(int carIndex)
    {
        return GetCarType(carIndex) == CarType.BOSS;
    }

    public CarType GetCarType(int carIndex)
    {
        // Fixed index ranges: 11 is LIKE, 8–10 and 12 onward are BOSS, and 0–7 are REGULAR.
        if (carIndex == 11)
        {
            return CarType.LIKE;
        }

        if (carIndex >= 8)
        {
            return CarType.BOSS;
        }

        return CarType.REGULAR;
    }

    public void ShowTopList()
    {
        // Boss cars take no parts, so the list is dismissed instead of filled.
        if (IsCarBoss(currentCar))
        {
            topList.GetComponent<UIPanel>().StartTransition("Dismiss Back");
        }
        else
        {
            topList.GetComponent<UIPanel>().StartTransition("Bring In Forward");
            GenerateTopList();
        }
    }

    public void ShowDescription(string text)
    {
        descriptionLabel.Text = text;
        descriptionTime = 1.5f;
        descriptionLabel.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Boss cars are skipped. The new wheels take over the old wheels' local positions and scales.
    /// </summary>
    public void InstantiateWheel(int carIndex, int wheelIndex)
    {
        if (IsCarBoss(carIndex))
        {
            return;
        }
        Transform wheels = carList[carIndex].FindChild("Wheels");
        int childCount = wheels.childCount;
        Vector3[] positions = new Vector3[childCount];
        Vector3[] scales = new Vector3[childCount];
        for (int i = 0; i < childCount; i++)
        {
            // Always takes child 0, because DestroyImmediate removes it at once and the next wheel
            // moves into slot 0.
            Transform oldWheel = wheels.GetChild(0);
            positions[i] = oldWheel.localPosition;
            scales[i] = oldWheel.localScale;
            DestroyImmediate(oldWheel.gameObject);
        }
        for (int i = 0; i < childCount; i++)
        {
            GameObject wheel = (GameObject)Instantiate(carInstantiator.wheels[wheelIndex].gameObject);
            wheel.name += wheelIndex;
            wheel.transform.parent = wheels;
            wheel.transform.localPosition = positions[i];
            wheel.transform.localRotation = Quaternion.identity;
            wheel.transform.localScale = scales[i];
            // Every wheel slot in CarSetupNoTorque is pointed at the new graphic;
            // CarControlNoTorque only gets as many as its own wheel array holds.
            carList[carIndex].GetComponent<CarSetupNoTorque>().wheels[i].wheelGraphic = wheel.transform;
            if (i < carList[carIndex].GetComponent<CarControlNoTorque>().wheels.Length)
            {
                carList[carIndex].GetComponent<CarControlNoTorque>().wheels[i].wheelGraphic = wheel.transform;
            }
        }
        Transform bodyGraphics = carList[carIndex].FindChild("BodyGraphics");
        CarMovablePart[] movableParts = bodyGraphics.GetComponentsInChildren<CarMovablePart>();
        if (movableParts != null && movableParts.Length > 0)
        {
            foreach (CarMovablePart movablePart in movableParts)
            {
                // Movable body parts all aim at the first wheel's graphic.
                movablePart.targetLookAt = carList[carIndex].GetComponent<CarSetupNoTorque>().wheels[0].wheelGraphic;
            }
        }
        carList[carIndex].GetComponent<CarControlNoTorque>().CheckRotatingParts();
    }

    public void InstantiateWeapon(int carIndex, int weaponIndex)
    {
        if (IsCarBoss(carIndex))
        {
            return;
        }
        // Boss cars are skipped. Only the first child of the mount is destroyed before the new
        // weapon is parented there.
        WeaponFire weaponFire = (WeaponFire)Instantiate(carInstantiator.weapons[weaponIndex].weapon);
        weaponFire.name += weaponIndex;
        Transform weaponMount = carList[carIndex].FindChild("Weapon");
        if (weaponMount.childCount > 0)
        {
            DestroyImmediate(weaponMount.GetChild(0).gameObject);
        }
        weaponFire.transform.parent = weaponMount;
        weaponFire.transform.localPosition = Vector3.zero;
        weaponFire.transform.localRotation = Quaternion.identity;
        // The negative x scale mirrors the weapon on the mount.
        weaponFire.transform.localScale = new Vector3(-1f, 1f, 1f);
    }

    public void ApplyFromUsedPartsToCarTransform()
    {
        Transform car = carList[currentCar];
        car.FindChild("Accessories").GetComponent<CarUseMask>().SetMask(usedParts[currentCar].accessoriesMask);
        Transform front = car.FindChild("BodyGraphics").FindChild("Front");
        // A color is applied only when the car has a "Front" sprite and the index falls inside the
        // car's color table, so -1 leaves the sprite unchanged.
        if (front != null && usedParts[currentCar].colorIndex >= 0 && usedParts[currentCar].colorIndex < carInstantiator.GetCar(currentCar).colors.Length)
        {
            front.GetComponent<PackedSprite>().SetColor(carInstantiator.GetCar(currentCar).colors[usedParts[currentCar].colorIndex]);
        }
        car.FindChild("Decals").GetComponent<CarUseOne>().SetIndex(usedParts[currentCar].decalIndex);
        car.FindChild("Strips").GetComponent<CarUseOne>().SetIndex(usedParts[currentCar].stripIndex);
        InstantiateWeapon(currentCar, usedWeaponIndex);
        InstantiateWheel(currentCar, usedParts[currentCar].wheelIndex);
    }

    public void ApplyFromUsedPartsToButtonSelection()
    {
        // Includes inactive buttons, so every pooled item refreshes its selection, price and
        // affordability.
        foreach (PartButton partButton in topList.transform.GetComponentsInChildren<PartButton>(true))
        {
            partButton.SetSquareIfUsed();
            partButton.CheckCost();
            partButton.OnMoneyChange();
        }
    }


    /// <summary>
    /// Adds the equipped parts of the current car to its owned masks; weapon and wheel bits go into
    /// the shared masks. The result is not saved here.
    /// </summary>
    public void SetAllUsedAsOwned()
    {
        CarOwnedData currentCarOwnedParts = GetCurrentCarOwnedParts();
        CarData carData = usedParts[currentCar];
        currentCarOwnedParts.accessoriesMask |= carData.accessoriesMask;
        CarOwnedData.setMaskIndex(ref currentCarOwnedParts.colorsMask, carData.colorIndex, true);
        CarOwnedData.setMaskIndex(ref currentCarOwnedParts.decalsMask, carData.decalIndex, true);
        CarOwnedData.setMaskIndex(ref currentCarOwnedParts.stripsMask, carData.stripIndex, true);
        CarOwnedData.setMaskIndex(ref ownedWeapons, usedWeaponIndex, true);
        CarOwnedData.setMaskIndex(ref ownedWheels, carData.wheelIndex, true);
    }

    private void Update()
    {
        Transform wheels = carList[currentCar].FindChild("Wheels");
        foreach (Transform wheel in wheels)
        {
            Transform wheelGraphic = wheel.FindChild("Wheel");
            // Divides the spin by the wheel's x scale, so a wheel at scale 0.5 turns at 180
            // degrees per second.
            wheelGraphic.Rotate(Time.deltaTime * rotationSpeed / wheel.localScale.x);
        }
        if (!falling)
        {
            Vector3 position = carList[currentCar].position;
            if (!dismissingCar)
            {
                carList[currentCar].position = new Vector3(-16f, position.y, position.z);
            }
        }
        if (descriptionTime > 0f)
        {
            descriptionTime = Mathf.Max(descriptionTime - Time.deltaTime, 0f);
            if (descriptionTime < 0.5f)
            {
                // The label keeps full size until 0.5 s remain, then scales by sin(t·π): 1 at 0.5
                // s, about 0.71 at 0.25 s, and 0 at the end.
                descriptionLabel.gameObject.transform.localScale = Mathf.Sin(descriptionTime * Mathf.PI) * Vector3.one;
            }
        }
    }

    public void SaveOwnedData()
    {
        Serialization.SaveCarOwnedData(ownedParts);
        ValteRixPlayerPrefs.SetInt("OwnedWeapons", ownedWeapons);
        ValteRixPlayerPrefs.SetInt("OwnedWheels", ownedWheels);
        ValteRixPlayerPrefs.Save();
    }

    public void SaveUsedDataToValterixPlayerPrefs()
    {
        Serialization.SaveCarData(usedParts);
        ValteRixPlayerPrefs.SetInt("CurrentWeapon", usedWeaponIndex);
        ValteRixPlayerPrefs.SetInt("WeaponLevel" + usedWeaponIndex, usedWeaponLevel);
        ValteRixPlayerPrefs.Save();
    }


    /// <summary>
    /// Assumes the pool layout from InstantiateTopList. The icon arrays must match the max counts,
    /// or the offsets point into the wrong section.
    /// </summary>
    private void GenerateTopList()
    {
        topList.ClearList(false);
        Transform car = carList[currentCar];
        int accessoryCount = car.FindChild("Accessories").childCount;
        int stripCount = car.FindChild("Strips").childCount;
        int decalCount = car.FindChild("Decals").childCount;
        int offset = 0;
        for (int i = 0; i < maxWeaponCount; i++)
        {
            topList.AddItem(topListPool[offset + i]);
        }
        offset += maxWeaponCount;
        for (int i = 0; i < maxWheelCount; i++)
        {
            topList.AddItem(topListPool[offset + i]);
        }
        offset += maxWheelCount;
        for (int i = 0; i < maxColorCount; i++)
        {
            topList.AddItem(topListPool[offset + i]);
        }
        offset += maxColorCount;
        // Adds only as many accessory, strip and decal items as the car has children, but the
        // offset still skips a full section; a car with more children than the maximum would read
        // into the next section.
        for (int i = 0; i < accessoryCount; i++)
        {
            topList.AddItem(topListPool[offset + i]);
        }
        offset += maxAccessoryCount;
        for (int i = 0; i < stripCount; i++)
        {
            topList.AddItem(topListPool[offset + i]);
        }
        offset += maxStripCount;
        for (int i = 0; i < decalCount; i++)
        {
            topList.AddItem(topListPool[offset + i]);
        }
        offset += maxDecalCount;
        ApplyFromUsedPartsToButtonSelection();
    }


    /// <summary>
    /// Fills topListPool in the section order that GenerateTopList expects. The pooled items are
    /// parented under one holder next to the list.
    /// </summary>
    private void InstantiateTopList()
    {
        Transform pool = new GameObject("TopListPool").transform;
        pool.parent = topList.transform.parent;
        int poolIndex = 0;
        for (int i = 0; i < weaponIcons.Length; i++)
        {
            GameObject icon = (GameObject)Instantiate(weaponIcons[i]);
            icon.name = "Weapon " + i;
            icon.transform.parent = pool;
            topListPool[poolIndex++] = icon.GetComponent<UIListItem>();
        }
        for (int i = 0; i < wheelIcons.Length; i++)
        {
            GameObject icon = (GameObject)Instantiate(wheelIcons[i]);
            icon.name = "Wheel " + i;
            icon.transform.parent = pool;
            topListPool[poolIndex++] = icon.GetComponent<UIListItem>();
        }
        for (int i = 0; i < colorIcons.Length; i++)
        {
            GameObject icon = (GameObject)Instantiate(colorIcons[i]);
            icon.name = "Color " + i;
            icon.transform.parent = pool;
            topListPool[poolIndex++] = icon.GetComponent<UIListItem>();
        }
        for (int i = 0; i < maxAccessoryCount; i++)
        {
            GameObject icon = (GameObject)Instantiate(accessoryIcon);
            icon.name = "Accessory " + i;
            icon.transform.parent = pool;
            topListPool[poolIndex++] = icon.GetComponent<UIListItem>();
        }
        for (int i = 0; i < maxStripCount; i++)
        {
            GameObject icon = (GameObject)Instantiate(stripIcon);
            icon.name = "Strip " + i;
            icon.transform.parent = pool;
            topListPool[poolIndex++] = icon.GetComponent<UIListItem>();
        }
        for (int i = 0; i < maxDecalCount; i++)
        {
            GameObject icon = (GameObject)Instantiate(decalIcon);
            icon.name = "Decal " + i;
            icon.transform.parent = pool;
            topListPool[poolIndex++] = icon.GetComponent<UIListItem>();
        }
    }

    public void SetLockStatus()
    {
        // Owned cars hide the whole unlock group.
        if (ownedParts[currentCar].isCarOwned)
        {
            unlock.SetActiveRecursively(false);
            return;
        }
        unlock.SetActiveRecursively(true);
        UIButton component = unlock.GetComponent<UIButton>();
        component.SetColor(GlobalVars.yellowColor);
        CarType carType = GetCarType(currentCar);
        switch (carType)
        {
            case CarType.BOSS:
                {
                    // Boss cars cannot be bought; the text names the boss to defeat.
                    prerequisite.GetComponent<UIPanelTab>().Text = "DEFEAT  " + GetDescription(currentCar);
                    component.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                    component.Text = "NOT FOR SALE";
                    break;
                }
            case CarType.REGULAR:
                // A regular car is buyable only if it is the first car or the previous car index
                // is owned; otherwise the prerequisite names that car.
                if (currentCar == 0 || ownedParts[currentCar - 1].isCarOwned)
                {
                    prerequisite.SetActiveRecursively(false);
                    component.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                }
                else
                {
                    prerequisite.GetComponent<UIPanelTab>().Text = "UNLOCK  " + GetDescription(currentCar - 1) + "  FIRST";
                    prerequisite.SetActiveRecursively(true);
                    component.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                    string fishCount = carInstantiator.GetCar(currentCar - 1).fullCar.name;
                    fishCount = fishCount.Substring(0, fishCount.Length - 4);
                }
                // Regular cars always show their price, whether or not they can be bought yet.
                component.Text = Money.FormattedMoney(currentCarCost);
                break;
            case CarType.LIKE:
                prerequisite.GetComponent<UIPanelTab>().Text = "MOB ME";
                prerequisite.SetActiveRecursively(true);
                component.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                component.Text = "Facebook Sign in";
                // The LIKE car's button opens the sign-in screen instead of buying.
                component.scriptWithMethodToInvoke = welrolinScreen.GetComponent<WelrolinScreen>();
                component.methodToInvoke = "Show";
                break;
        }
    }

    private void onUnlock()
    {
        // Money is not checked here, because OnUnlockMoneyChange routes the button to this method
        // only when currentMoney covers the cost.
        if (IsCarBoss(currentCar))
        {
            return;
        }

        FlurryPlugin.LogEvent("Car" + currentCar + "Bought", false);
        ownedParts[currentCar].isCarOwned = true;
        SaveOwnedData();
        Money.Instance.UpdateMoney(-currentCarCost);
        SetLockStatus();
        goButton.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
        goButton.transform.GetChild(0).renderer.enabled = false;
    }

    private void OnUnlockMoneyChange()
    {
        // Returns early if the unlock object has been destroyed.
        if (!unlock)
        {
            return;
        }
        UIButton component = unlock.GetComponent<UIButton>();
        CarType carType = GetCarType(currentCar);
        if (Money.Instance.currentMoney >= currentCarCost)
        {
            unlock.transform.FindChild("control_text").GetComponent<SpriteText>().SetColor(GlobalVars.greenColor);
            // LIKE keeps the routing to the sign-in screen that SetLockStatus gave it; only the
            // text color changes.
            if (carType != CarType.LIKE)
            {
                component.scriptWithMethodToInvoke = this;
                component.methodToInvoke = "onUnlock";
            }
            return;
        }
        unlock.transform.FindChild("control_text").GetComponent<SpriteText>().SetColor(GlobalVars.redColor);
        if (carType != CarType.LIKE)
        {
            // Without enough money, pressing the button opens coin buying instead.
            component.scriptWithMethodToInvoke = Money.Instance;
            component.methodToInvoke = "BuyCoins";
        }
    }

    public void DismissCar()
    {
        AudioSource.PlayClipAtPoint(engineSounds[Random.Range(0, engineSounds.Length)], Vector3.zero);
        dismissingCar = true;
        carList[currentCar].GetComponent<CarInput>().accelerate = 1f;
    }
}
