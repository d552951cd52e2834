/*
 * A setting control with no behaviour beyond its base class.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GenericSetting : SettingUI {

}
