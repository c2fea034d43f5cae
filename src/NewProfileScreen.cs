/*
 * Shows a modal prompt for a new profile name and passes the typed string back through the
 * inherited result before closing. OK, Cancel, and losing focus with non-empty text all end in
 * Close. Cancel reports an empty string, which the caller treats as no name given. Input is
 * limited to ASCII letters, digits and spaces, and OK stays disabled while the field is empty.
 */
using UnityEngine;

/// <summary>
/// Просит ввести имя для нового профиля
/// </summary>
public class NewProfileScreen : RequestDialog<string> {
  
  public Button m_btnOk;
  public Button m_btnCancel;
  public TextEdit m_textEdit;
  private bool m_ignoreTextUpdate = false;
  
  public override void Start() {
    base.Start();
    // A true boolean in m_userInfo removes the Cancel option; ProfilesScreen passes it when no
    // profile exists yet.
    if(m_userInfo != null && (bool)m_userInfo) {
      m_btnCancel.Disable();
    }
    m_btnCancel.onMouseClick += (MouseResponder cancel) => {
      result = string.Empty;
      Close();
    };
    m_btnOk.onMouseClick += (MouseResponder ok) => {
      result = m_textEdit.Text;
      Close();
    };

    m_textEdit.onFocusOut += (TextEdit text ) => {
      // Replays the edit field's own click handler before deciding whether focus loss should
      // submit the text.
      m_textEdit.editField.onMouseClick(m_textEdit.editField);
      if(text.Text.Length > 0) {
        result = text.Text;
        Close();
      }
    };

    m_textEdit.SymbolValidating += (char c) => {
      return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == ' ';
    };

    m_btnOk.Disable();

    m_textEdit.onTextChange += (TextEdit text) => {
      // A lone leading space is wiped at once, and the flag silences the next change. Any later
      // change clears the flag, so typed letters still play the typing sound.
      if(text.Text.Length == 1 && text.Text == " ") {
        m_ignoreTextUpdate = true;
        text.Text = string.Empty;
      }else {
        if(!m_ignoreTextUpdate) {
          AudioSystem.PlaySound("common/print_letter", false);
        }
        m_ignoreTextUpdate = false;
      }
      if (text.Text.Length > 0) {
        m_btnOk.Enable();
      }else {
        m_btnOk.Disable();
      }
    };
   
  }

  public override void FadeIn() {
    base.FadeIn();
    if (m_textEdit.textMesh != null) {
      m_textEdit.textMesh.FadeInOldWay(1.0f, 0.25f);
    }
  }
  public override void FadeOut() {
    base.FadeOut();
    m_textEdit.textMesh.FadeOutOldWay(0.25f);
  }

  protected override void Close() {
    base.Close();
    m_btnOk.Disable();
    m_btnCancel.Disable();
  }
}
