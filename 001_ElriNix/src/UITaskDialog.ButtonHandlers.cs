/*
 * Handles the task dialog's button actions. Clicks only act while the dialog's scale equals
 * scaleNorm; the social-connect clicks close the dialog either way. Two loot exchanges spend the
 * "loot1" and "loot2" counters through Core for gold or silver and then redraw the loot labels.
 * The nested closure classes carry a dialog reference and a captured value (a reward, decoration
 * id or cost), so a button handler can act on them later.
 */
using System;
using UnityEngine;

public partial class UITaskDialog : UIDialog
{
    /// <summary>
    /// Needs at least 10 of each loot. With loot1 = 12 and loot2 = 9, the second check gives -1, so
    /// nothing is spent and the shortage dialog opens. On success, 10 of each is taken, 1 gold is
    /// added with tag 2105, and the labels are redrawn from the new Core values.
    /// </summary>
    private void ExchangeLootForGold()
    {
        int additionalLoot = Core.getAdditionalLoot("loot1");
        int additionalLoot2 = Core.getAdditionalLoot("loot2");
        if (additionalLoot - 10 >= 0 && additionalLoot2 - 10 >= 0)
        {
            Core.addAdditionalLoot(-10, "loot1");
            Core.addAdditionalLoot(-10, "loot2");
            Core.addGold(1.0, 2105);
            if (this.loot_1_label != null)
            {
                base.GUILabel(this.loot_1_label, Core.getAdditionalLoot("loot1").ToString());
            }
            if (this.loot_2_label != null)
            {
                base.GUILabel(this.loot_2_label, Core.getAdditionalLoot("loot2").ToString());
            }
            DialogController.ShowGetBonusCodeDialog(0, 1.0, 0);
        }
        else
        {
            DialogController.ShowUpsDialog(true, 1.0, true);
        }
    }

    /// <summary>
    /// Plays the click sound, then buys the decoration with id 107 by its index in Decorations.
    /// </summary>
    private static void BuyDecoration()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        int index = Decorations.GetIndexById(107u);
        Decorations.Buy(index);
    }

    private void OnDiscountsClicked()
    {
        if (this.scale == this.scaleNorm)
        {
            this.OnGoToDiscounts();
        }
    }

    private void OnThanksgivingSaleItemsClicked()
    {
        if (this.scale == this.scaleNorm)
        {
            this.OnBuyThanksgivingSaleItems();
        }
    }

    private void OnGrandSaleItemsClicked()
    {
        if (this.scale == this.scaleNorm)
        {
            this.OnBuyGrandSaleItems();
        }
    }

    /// <summary>
    /// The social action needs the normal scale, but base.OnOkBtnClicked runs at any scale, so a
    /// click always closes the dialog.
    /// </summary>
    private void OnConnectFacebookClicked()
    {
        if (this.scale == this.scaleNorm)
        {
            this.OnConnectFB();
        }
        base.OnOkBtnClicked();
    }

    private void OnConnectTwitterClicked()
    {
        if (this.scale == this.scaleNorm)
        {
            this.OnConnectTW();
        }
        base.OnOkBtnClicked();
    }

    private void OnConnectVkontakteClicked()
    {
        if (this.scale == this.scaleNorm)
        {
            this.OnConnectVK();
        }
        base.OnOkBtnClicked();
    }

    /// <summary>
    /// The three buy-and-skip handlers differ only in the id they pass: 97, 98 and 99.
    /// </summary>
    private void OnBuyAndSkipFirstClicked()
    {
        if (this.scale == this.scaleNorm)
        {
            this.OnBuyAndSkip(97u);
        }
    }

    private void OnBuyAndSkipSecondClicked()
    {
        if (this.scale == this.scaleNorm)
        {
            this.OnBuyAndSkip(98u);
        }
    }

    private void OnBuyAndSkipThirdClicked()
    {
        if (this.scale == this.scaleNorm)
        {
            this.OnBuyAndSkip(99u);
        }
    }

    /// <summary>
    /// Holds the silver reward and the owning dialog for the loot exchanges. Both fields must be
    /// set before a method is invoked, because each one reads them.
    /// </summary>
    [Serializable]
    private sealed class LootExchangeClosure
    {
        public LootExchangeClosure()
        {
        }

        /// <summary>
        /// Costs 1 loot1 and 2 loot2. With loot1 = 1 and loot2 = 1, the second check fails and
        /// nothing is spent. On success, silverReward is added as money and shown in the bonus
        /// dialog before the labels refresh.
        /// </summary>
        internal void ExchangeLootForSilver()
        {
            int additionalLoot = Core.getAdditionalLoot("loot1");
            int additionalLoot2 = Core.getAdditionalLoot("loot2");
            if (additionalLoot - 1 >= 0 && additionalLoot2 - 2 >= 0)
            {
                Core.addAdditionalLoot(-1, "loot1");
                Core.addAdditionalLoot(-2, "loot2");
                Core.addMoney(this.silverReward, 2105);
                DialogController.ShowGetBonusCodeDialog(this.silverReward, 0.0, 0);
                if (this.dialog.loot_1_label != null)
                {
                    this.dialog.GUILabel(this.dialog.loot_1_label, Core.getAdditionalLoot("loot1").ToString());
                }
                if (this.dialog.loot_2_label != null)
                {
                    this.dialog.GUILabel(this.dialog.loot_2_label, Core.getAdditionalLoot("loot2").ToString());
                }
            }
            else
            {
                DialogController.ShowUpsDialog(true, 1.0, true);
            }
        }

        /// <summary>
        /// Same 10-and-10 gold exchange as the outer method, but it draws labels through the
        /// captured dialog.
        /// </summary>
        internal void ExchangeLootForGold()
        {
            int additionalLoot = Core.getAdditionalLoot("loot1");
            int additionalLoot2 = Core.getAdditionalLoot("loot2");
            if (additionalLoot - 10 >= 0 && additionalLoot2 - 10 >= 0)
            {
                Core.addAdditionalLoot(-10, "loot1");
                Core.addAdditionalLoot(-10, "loot2");
                Core.addGold(1.0, 2105);
                if (this.dialog.loot_1_label != null)
                {
                    this.dialog.GUILabel(this.dialog.loot_1_label, Core.getAdditionalLoot("loot1").ToString());
                }
                if (this.dialog.loot_2_label != null)
                {
                    this.dialog.GUILabel(this.dialog.loot_2_label, Core.getAdditionalLoot("loot2").ToString());
                }
                DialogController.ShowGetBonusCodeDialog(0, 1.0, 0);
            }
            else
            {
                DialogController.ShowUpsDialog(true, 1.0, true);
            }
        }

        internal int silverReward;

        internal UITaskDialog dialog;
    }

    [Serializable]
    private sealed class ThanksgivingSaleClosure
    {
        public ThanksgivingSaleClosure()
        {
        }

        /// <summary>
        /// Checks the captured dialog's scale at invoke time, not when the closure was built.
        /// </summary>
        internal void BuyThanksgivingSale()
        {
            if (this.dialog.scale == this.dialog.scaleNorm)
            {
                this.dialog.OnBuyThanksgivingSale(this.decorId);
            }
        }

        internal uint decorId;

        internal UITaskDialog dialog;
    }

    [Serializable]
    private sealed class PayForTaskClosure
    {
        public PayForTaskClosure()
        {
        }

        /// <summary>
        /// Advances the current task by one only when Core.addGold returns true for the negative
        /// cost. On a false result the task stays put and the dialog stays open.
        /// </summary>
        internal void PayAndAdvanceTask()
        {
            if (Core.addGold((double)(-(double)this.cost), 2406, true))
            {
                UITaskDialog.currentTask.ValueIncreased(1);
                this.dialog.OnOkBtnClicked();
            }
        }

        internal int cost;

        internal UITaskDialog dialog;
    }

    [Serializable]
    private sealed class QuestSkipperClosure
    {
        public QuestSkipperClosure()
        {
        }

        internal void SkipQuest()
        {
            this.dialog.OnQuestSkipper(this.cost);
        }

        internal int cost;

        internal UITaskDialog dialog;
    }
}
