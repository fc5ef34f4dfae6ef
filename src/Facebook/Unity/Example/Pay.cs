/*
 * Example menu page that lets the user type a product and open the Facebook canvas Pay dialog for
 * it, sending the response to HandleResult.
 */
using Facebook.Unity;
using UnityEngine;

namespace Facebook.Unity.Example {
    internal class Pay : MenuBase {
        /// <summary>
        /// Starts empty and is bound to the text field by ref, so each GUI pass reads and writes
        /// the typed value.
        /// </summary>
        private string payProduct = string.Empty;

        protected override void GetGui() {
            LabelAndTextField("Product: ", ref this.payProduct);
            if (Button("Call Pay")) {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay() {
            // Buys one unit with the purchaseitem action, and the quantity limits, request id,
            // price point and test currency are left null.
            FB.Canvas.Pay(
                product: this.payProduct,
                action: "purchaseitem",
                quantity: 1,
                quantityMin: null,
                quantityMax: null,
                requestId: null,
                pricepointId: null,
                testCurrency: null,
                callback: this.HandleResult);
        }
    }
}
