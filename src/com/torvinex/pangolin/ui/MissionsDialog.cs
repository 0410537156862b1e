/*
 * Missions dialog that closes on Escape and uses its GameObject name as view name.
 */
using UnityEngine;

namespace com.torvinex.pangolin.ui
{
    public class MissionsDialog : BaseDialog
    {
        protected override bool CanCloseFromEscKey
        {
            get { return true; }
        }

        protected override string AppViewName
        {
            get { return gameObject.name; }
        }
    }
}
