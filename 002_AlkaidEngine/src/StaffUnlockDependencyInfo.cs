/*
 * Value-type holder for the icon and count label of one facility a staff depends on.
 * RefreshByFacility shows both and colors the count red while the facility is at level 0, and Hide
 * turns both off.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

internal struct StaffUnlockDependencyInfo
{
    public Image FacilityIcon;
    public TextMeshProUGUI FacilityCount;
    public Facility DependencyFacility;

    public static Color specialDefault => new Color(0.34901962f, 0.43529412f, 0.5411765f);

    public void Hide()
    {
        FacilityIcon.gameObject.SetActive(false);
        FacilityCount.gameObject.SetActive(false);
    }

    public void RefreshByFacility(Facility facility)
    {
        DependencyFacility = facility;
        if (facility.Level >= 1)
            FacilityCount.color = specialDefault;
        else
            FacilityCount.color = Color.red;

        FacilityIcon.SetSprite(facility.FacilityBaseInfoConfig.Icon);
        FacilityIcon.gameObject.SetActive(true);
        FacilityCount.gameObject.SetActive(true);
    }
}
