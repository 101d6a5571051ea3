/*
 * Count view that shows the overall entity total from EntityController and reacts only to
 * confirmations, with both per-entity handlers left empty.
 */
using UnityEngine.UI;
using UnityEngine;
using LOTVR.Utility;
using TMPro;

namespace LOTVR
{
    public class OverallEntityCountView : EntityCountView
    {
        protected sealed override void Start()
        {
            // base.Start is not called; this subscribes to the entity view's confirmed event and
            // seeds the count from GetEntityCount.
            EntityController.Instance.GetEntityView().OnEntityConfirmedEvent.AddListener(OnEntityConfirmEvent);
            UpdateCount(EntityController.Instance.GetEntityCount());
        }

        protected override sealed void OnEntityConfirmEvent(LegalEntity entity)
        {
            //Noop
        }

        protected override sealed void OnEntityDistractorEvent(LegalEntity entity)
        {
            //Noop
        }

        public void ShowSummary(bool isEntity)
        {
            EntityController.Instance.GetSummaryViewer().ShowSummaryViewer(true);
        }
    }
}
