/*
 * Handles the color and skin settings and the form's startup and teardown. Each color editor's
 * change handler turns the edited value into a Color, writes its name under the "\Color" registry
 * key through SetReg and redraws the affected area. The reset command restores the fixed default
 * palette and the "Caramel" skin, saves them, and pushes the colors back into the editors. When
 * the form is first shown, it either exits at once or opens a new page. Dispose also releases the
 * network connection object and the open page.
 */
using System;
using Microsoft.Win32;
using System.Drawing;
using System.Data.Odbc;
using System.Windows.Forms;

using Zalvario;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Ribbon;
using NTReg = Microsoft.Win32.Registry;

namespace P2 {
    public partial class MainForm : RibbonForm {
        void ceCheckRegion_EditValueChanged(object sender, EventArgs e) {
            // The editor may hold a Color or a value whose text is a color name, for example
            // "SeaShell" becomes Color.SeaShell. The Name of the result is what gets saved, so the
            // same text can be read back later. The next three handlers follow the same pattern.
            clCheckRegion = ((object)ceCheckRegion.EditValue).GetType() == typeof(Color) ? (Color)ceCheckRegion.EditValue : Color.FromName(ceCheckRegion.EditValue.ToString());
            SetReg(@"\Color", "CheckRegion", clCheckRegion.Name);
            // Region colors only affect the regions, so only they are repainted here; the scale
            // handlers below call DrawScale instead.
            ChangeRegionColors();
        }

        void ceStubRegion_EditValueChanged(object sender, EventArgs e) {
            clStubRegion = ((object)ceStubRegion.EditValue).GetType() == typeof(Color) ? (Color)ceStubRegion.EditValue : Color.FromName(ceStubRegion.EditValue.ToString());
            SetReg(@"\Color", "StubRegion", clStubRegion.Name);
            ChangeRegionColors();
        }

        void ceScaleBack_EditValueChanged(object sender, EventArgs e) {
            clScaleBack = ((object)ceScaleBack.EditValue).GetType() == typeof(Color) ? (Color)ceScaleBack.EditValue : Color.FromName(ceScaleBack.EditValue.ToString());
            SetReg(@"\Color", "ScaleBack", clScaleBack.Name);
            DrawScale();
        }

        void ceScaleText_EditValueChanged(object sender, EventArgs e) {
            clScaleText = ((object)ceScaleText.EditValue).GetType() == typeof(Color) ? (Color)ceScaleText.EditValue : Color.FromName(ceScaleText.EditValue.ToString());
            SetReg(@"\Color", "ScaleText", clScaleText.Name);
            DrawScale();
        }

        void bnResetColors_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            clFieldBack = Color.Bisque;
            clFieldBorder = Color.BurlyWood;
            clSelected = Color.PaleTurquoise;
            clCheckRegion = Color.SeaShell;
            clStubRegion = Color.Azure;
            clScaleBack = Color.SeaShell;
            clScaleText = Color.DarkGoldenrod;
            // The names written here match the Color values set above, so the registry and the
            // fields agree after a reset.
            SetReg(@"\Color", "FieldBack", "Bisque");
            SetReg(@"\Color", "FieldBorder", "BurlyWood");
            SetReg(@"\Color", "Selected", "PaleTurquoise");
            SetReg(@"\Color", "CheckRegion", "SeaShell");
            SetReg(@"\Color", "StubRegion", "Azure");
            SetReg(@"\Color", "ScaleBack", "SeaShell");
            SetReg(@"\Color", "ScaleText", "DarkGoldenrod");
            // Putting the defaults into the editors keeps the visible choices in step with the
            // fields.
            ceFieldBack.EditValue = clFieldBack;
            ceFieldBorder.EditValue = clFieldBorder;
            ceSelected.EditValue = clSelected;
            ceCheckRegion.EditValue = clCheckRegion;
            ceStubRegion.EditValue = clStubRegion;
            ceScaleBack.EditValue = clScaleBack;
            ceScaleText.EditValue = clScaleText;
            defaultLookAndFeel1.LookAndFeel.SkinName = "Caramel";
            SetReg(@"\Color", "Skin", "Caramel");
        }

        void MainForm_Shown(object sender, EventArgs e) {
            // closeForm is set before the form appears; exiting here stops any page from being
            // created.
            if (closeForm) { FileExit_ItemClick(this, null); return; }
            // A page is opened only when none exists yet, so the user starts with an empty
            // document.
            if (CurrentPage == null) FileNew_ItemClick(this, null);
        }

        protected override void Dispose(bool disposing) {
            // Disposing is true only on an explicit Dispose call, so managed objects are released
            // only then; the base class still runs in both cases.
            if (disposing) {
                if (components != null) components.Dispose();
                if (gpConnNet != null) gpConnNet.Dispose();
                if (CurrentPage != null) CurrentPage.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
