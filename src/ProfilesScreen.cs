/*
 * Lists saved profiles as text labels placed into up to six highlightable zone sprites, and lets
 * the player create, delete and pick one. Label i sits in zone i, and _selectedIndex names both;
 * the selected zone is shown at opacity 1 and the others at 0. New names come from the newProfile
 * dialog and are checked for duplicates. Deleting asks for confirmation and packs the remaining
 * labels back into the first zones. OK makes the selected profile current, applies and saves it,
 * and closes. With no profiles left, the new-profile dialog opens without Cancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProfilesScreen : Screen {
  const int _maxProfiles = 6;

  public Button m_btnNew;
  public Button m_btnOk;
  public Button m_btnDelete;

  public ColorPlane m_fade;

  private List<TextMesh> _lables = new List<TextMesh>();
  private List<Sprite> _textZones = new List<Sprite>();

  /// <summary>
  /// -1 means nothing is selected.
  /// </summary>
  private int _selectedIndex = -1;

  public override void Start() {
    base.Start();

    foreach (var sprite in this.GetObjects<Sprite>(false)) {
      // Zones are recognised by name, and their order in _textZones fixes which label slot each
      // one holds.
      if (sprite.name.Contains("textZone")) {
        _textZones.Add(sprite);
        sprite.onMouseClick += (MouseResponder responder) => {
          // Only a zone that already holds a label (a TextMesh child) can be selected; clicks on
          // empty zones are ignored.
          if (responder.GetObject<TextMesh>(string.Empty, false) != null) {
            Select(_textZones.IndexOf(responder as Sprite));
          }
        };
      }
    }

    m_btnNew.onMouseClick += (MouseResponder btnNew) => {
      // Cancel is disabled for the very first profile, so the player cannot leave without one.
      if (_lables.Count < _maxProfiles) {
        if (_lables.Count == 0) {
          ShowNewProfileScreen(true);
        }
        else {
          ShowNewProfileScreen(false);
        }
      }
      else {
        MessageDialog.DoShow("message_dialog", Localization.GetString("profile_many_players"));
      }
    };

    m_btnDelete.onMouseClick += (MouseResponder btnDelete) => {
      if (_lables.Count > 0 && _selectedIndex != -1) {
        RequestDialog<bool>.DoShow("yesno_dialog", 
          (dialog) => {
            if (dialog.result) {
              DeleteLabel(_selectedIndex);
              ResortLables();

              if (_lables.Count > 0) {
                Select(0);
              }
              else {
                Unselect();
                NotificationCenter.Post("LastProfileDelete", this, null);
              }
            }

            // This runs whatever the answer was, so if no profiles remain, the forced new-profile
            // prompt opens.
            if (_lables.Count == 0) {
              ShowNewProfileScreen(true);
            }
          },
          Localization.GetString("profile_want_delete"));
      }
    };

    m_btnOk.onMouseClick += (MouseResponder btnOk) => {
      var prevProfile = Profiles.current;
      Profiles.SetCurrent(_lables[_selectedIndex].text);
      Profiles.ApplyCurrent();
      // When the same profile stays current, its fullscreen setting is refreshed from the actual
      // window mode before saving.
      if (prevProfile == Profiles.current) {
        Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
      }
      NotificationCenter.Post("ProfileChoosed", this, null);
      Profiles.Save();
      Close();
    };

    foreach (var name in Profiles.GetProfileNames()) {
      AddLabel(name);
    }

    // AddLabel already selected each label as it was added. If no name matches the current
    // profile, the last label stays selected.
    for (int i = 0; i < _lables.Count; i++) {
      if (Profiles.current != null && Profiles.current.name == _lables[i].text) {
        Select(i);
      }
    }

    if(_lables.Count == 0) {
      ShowNewProfileScreen(true);
    }
  }

  private TextMesh CreateText(string text, int index, string fontName) {
    var label = TextMeshExtensions.CreateTextMesh(text, fontName, 12f, false, 0f, string.Empty);
    label.transform.parent = _textZones[index].transform;
    // Same local offset as ResortLables uses, so moved and new labels line up inside their zones.
    label.transform.localPosition = new Vector3(0, -6f, -1);
    label.renderer.sharedMaterial.color = new Color(0.5f, 0.76f, 0.67f, 1f);

    return label;
  }

  private void AddLabel(string text) {
    // The new label's index equals the count before adding, so it lands in the first free zone:
    // with 2 labels it goes into zone 2.
    _lables.Add(CreateText(text, _lables.Count, "himalaya"));
    Select(_lables.Count - 1);
    Profiles.AddProfile(text, false);
  }

  private void DeleteLabel(int index) {
    Profiles.Remove(_lables[index].text);
    // The label is destroyed at once. The labels after it shift down in the list but stay under
    // their old zones until ResortLables runs.
    DestroyImmediate(_lables[index].gameObject);
    _lables.RemoveAt(index);

    // The first remaining profile becomes current.
    if (_lables.Count > 0) {
      Profiles.SetCurrent(_lables[0].text);
    }
  }

  private void Select(int index) {
    if (_selectedIndex != -1) {
      // Only the highlight moves here; no profile is switched.
      _textZones[_selectedIndex].opacity = 0;
    }
    _selectedIndex = index;
    _textZones[index].opacity = 1;
  }

  private bool IsExistName(string name) {
    // Names match case-insensitively after trimming both; "Bob " and "bob" count as the same.
    name = name.Trim();
    foreach(var label in _lables) {
      if (name.ToUpper() == label.text.Trim().ToUpper()) {
        return true;
      }
    }
    return false;
  }

  private void ShowNewProfileScreen(bool isDisableCancel) {
    RequestDialog<string>.DoShow("newProfile", 
      (dialog) => {
        if (dialog.result != string.Empty) {
          if (IsExistName(dialog.result)) {
            MessageDialog.DoShow("message_dialog", Localization.GetString("profile_name_taken"));
          }
          else {
            AddLabel(dialog.result);
          }
        }
      },
      null,
      isDisableCancel);
  }

  private void Unselect() {
    if (_selectedIndex != -1) {
      _textZones[_selectedIndex].opacity = 0;
      _selectedIndex = -1;
    }
  }

  private void ResortLables() {
    // Example: after deleting index 1 of three labels, the old label 2 is now at index 1, so it
    // moves under zone 1 and zone 2 is left empty.
    for(int i = 0; i < _textZones.Count; ++i) {
      if (_lables.Count <= i) {
        break;
      }
      _lables[i].transform.parent = _textZones[i].transform;
      _lables[i].transform.localPosition = new Vector3(0, -6f, -1);
    }
  }

  public override void OnResignTop() {
    FadeOut();
    foreach (var lable in _lables) {
      lable.FadeOutOldWay(0.25f);
    }
    base.OnResignTop(); 
  }

  public override void OnBecameTop() {
    FadeIn();
    foreach (var lable in _lables) {
      Color col = lable.renderer.material.color;
      col.a = 1.0f;
      lable.renderer.material.color = col;
      lable.FadeInOldWay(1.0f, 0.25f);
    }
    base.OnBecameTop(); 
  }

  public override void FadeIn() {
    base.FadeIn();
    foreach (var lable in _lables) {
      lable.FadeInOldWay(1.0f, 0.25f);
    }
  }

  public override void FadeOut() {
    base.FadeOut();
    foreach (var lable in _lables) {
      lable.FadeOutOldWay(0.25f);
    }
  }

  void Close() {
    // Same closing guard as in the options screen: ignoreMouse on m_fade marks a screen that is
    // already closed. Here m_fade may also be unset.
    if (m_fade != null && m_fade.ignoreMouse) {
      return;
    }
    if (m_screenStack != null) {
      m_screenStack.Pop(this);
    }
    if (m_fade != null) {
      m_fade.ignoreMouse = true;
    }
    m_btnDelete.Disable();
    m_btnNew.Disable();
    m_btnOk.Disable();
  }
}
