/*
 * Client for a server billing API, working alongside the in-app purchase plugin IAP. Every server
 * request is built the same way. Its fields go into a SimpleJSON object, the JSON text is
 * AES-encrypted with the client app secret, and the result is posted with the game key to a
 * Billing path on apiDomain through T3WWW. Success and error handlers then turn the reply into an
 * SPGResult for a stored delegate. A store purchase runs purchase, BillingCheck,
 * purchaseConsumableProduct, BillingCharge and consumePurchaseAndroid in turn, and a product list
 * runs productList, BillingGoods and productListInApp. Product id, user id and purchase record
 * move between these steps through shared fields rather than arguments. init must run first,
 * because it loads the secret, domain, zone and kind values every request uses.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SimpleJSON;
using GardeVio.Common;

namespace GardeVio
{

    /// <summary>
    /// Used through one shared instance, so request methods that store callbacks and purchase
    /// context in fields share them across calls. Two overlapping flows of the same kind overwrite
    /// each other's stored delegates.
    /// </summary>
    public class BillingClient
    {
        /// <summary>
        /// Created lazily on the first read of instance. That first read also runs the
        /// MonoBehaviour field initializers below.
        /// </summary>
        private static BillingClient _instance = null;

        public static BillingClient instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BillingClient();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Sent as ClientAppID with every request and placed third in the store developer payload;
        /// set only by init.
        /// </summary>
        private string gameKey = string.Empty;
        /// <summary>
        /// Copied from data.UserID by BillingCheck and placed second in the developer payload by
        /// purchaseConsumableProduct, so it holds whatever the last check set.
        /// </summary>
        private string userId = string.Empty;
        /// <summary>
        /// zoneId, os and goodKind are filled by init from Client.instance and sent as decimal
        /// strings. goodKind is read from GetOS() just like os, and is also copied into the Common
        /// records built for BillingCharge.
        /// </summary>
        private int zoneId = 0;
        private int os = 0;
        private int goodKind = 0;
        private string location = string.Empty;

        /// <summary>
        /// Key passed to AES.Encrypt, in ECB mode, for every request body; set by init.
        /// </summary>
        private string clientAppSecrete = string.Empty;
        /// <summary>
        /// Host that each Billing endpoint path is appended to when posting; set by init.
        /// </summary>
        private string apiDomain = string.Empty;
        /// <summary>
        /// Product of the last BillingCheck; BillingCheckSuccess reads it to start the store
        /// purchase.
        /// </summary>
        private string productId = string.Empty;

        //MonoBehaviour
        UnityEngine.MonoBehaviour mb_BillingApply = UnityEngine.Object.FindObjectOfType<UnityEngine.MonoBehaviour>();
        /// <summary>
        /// Field initializers run when the singleton is first built, so these capture whatever
        /// MonoBehaviour FindObjectOfType returns at that moment, or null if none is active. All
        /// seven are found the same way and are handed to T3WWW as the host for the matching
        /// endpoint.
        /// </summary>
        UnityEngine.MonoBehaviour mb_BillingGoods = UnityEngine.Object.FindObjectOfType<UnityEngine.MonoBehaviour>();
        UnityEngine.MonoBehaviour mb_BillingCheck = UnityEngine.Object.FindObjectOfType<UnityEngine.MonoBehaviour>();
        UnityEngine.MonoBehaviour mb_BillingBalance = UnityEngine.Object.FindObjectOfType<UnityEngine.MonoBehaviour>();
        UnityEngine.MonoBehaviour mb_BillingCharge = UnityEngine.Object.FindObjectOfType<UnityEngine.MonoBehaviour>();
        UnityEngine.MonoBehaviour mb_BillingBonus = UnityEngine.Object.FindObjectOfType<UnityEngine.MonoBehaviour>();
        UnityEngine.MonoBehaviour mb_BillingCoupon = UnityEngine.Object.FindObjectOfType<UnityEngine.MonoBehaviour>();


        /// <summary>
        /// Most recent store purchase record, written by purchaseConsumableProduct and
        /// productListInApp. BillingChargeSuccess reads it to pick the product to consume and the
        /// record to pass to the success delegate.
        /// </summary>
        private IAPPurchase purchaseInfo;

        /// <summary>
        /// Must run before any request or purchase: it loads the keys, domain, zone and location
        /// that every request body and URL use, then initialises the IAP plugin with the store
        /// public key.
        /// </summary>
        public void init(string gameKey, string publicKey, bool isLoging)
        {
            DebugLog.Log("billinit");
            this.gameKey = gameKey;

            clientAppSecrete = Client.instance.GetClientAppSecrete();
            os = Client.instance.GetOS();
            zoneId = Client.instance.GetZoneId();
            apiDomain = Client.instance.GetApiDomain();
            location = Client.instance.GetLocation();
            goodKind = Client.instance.GetOS();


            IAP.init(publicKey);
        }




        /// <summary>
        /// Second half of productList: asks the store for details of the SKUs returned by
        /// BillingGoods. In the same callback, each purchase still listed in
        /// IAP.androidPurchasedItems is sent to BillingCharge again before the list goes to
        /// OnResponseProductListSuccess.
        /// </summary>
        public void productListInApp(string[] skus)
        {
            IAP.requestProductData(skus, skus, (productList) =>
            {
                DebugLog.Log("Product list received");
                DebugLog.Log("################################# " + productList[0].ToString());

                List<IAPPurchase> purchaseInfoList = new List<IAPPurchase>();
                // Local variable that shadows the field; only the explicit this.purchaseInfo
                // writes reach the field.
                IAPPurchase purchaseInfo;
                // When the store reports nothing owned, both loops are skipped and only the list
                // callback runs.
                if (IAP.androidPurchasedItems.Count > 0)
                {
                    foreach (GooglePurchase googlePurchase in IAP.androidPurchasedItems)
                    {
                        purchaseInfo = new IAPPurchase();
                        purchaseInfo.orderId = googlePurchase.orderId;
                        purchaseInfo.productId = googlePurchase.productId;
                        purchaseInfo.developerPayload = googlePurchase.developerPayload;
                        purchaseInfo.purchaseToken = googlePurchase.purchaseToken;
                        purchaseInfoList.Add(purchaseInfo);
                        // Overwritten for each item, so after the loop the field holds the last
                        // owned purchase. BillingChargeSuccess reads that record when any of these
                        // charges answers.
                        this.purchaseInfo = purchaseInfo;
                    }
                }

                if (purchaseInfoList.Count > 0)
                {
                    foreach (IAPPurchase tempParamPurchaseInfo in purchaseInfoList)
                    {
                        // Assigns the local, leaving the field as set in the first loop.
                        purchaseInfo = tempParamPurchaseInfo;
                        GardeVio.Entity.Common data = new GardeVio.Entity.Common();
                        data.UserType = Client.instance.GetLoginUserInfo().UserType;
                        // The payload was written by purchaseConsumableProduct as
                        // orderNo|userId|gameKey|productId, so field 1 is the user and field 0 the
                        // server order number. For example, "A17|u42|gk|gem100" gives UserID "u42"
                        // and OrderNum "A17".
                        data.UserID = purchaseInfo.developerPayload.Split('|')[1];
                        data.ProductID = purchaseInfo.productId;
                        data.OrderNum = purchaseInfo.developerPayload.Split('|')[0];
                        data.GoodKind = goodKind;
                        // The store's order id and purchase token are forwarded as AcptNo and
                        // ActEncryt.
                        data.AcptNo = purchaseInfo.orderId;
                        data.ActEncryt = purchaseInfo.purchaseToken;

                        // Null callbacks: the reply is handled by BillingChargeSuccess or
                        // BillingChargeError through the purchase delegates.
                        BillingCharge(data, null, null);

                    }
                }

                OnResponseProductListSuccess(productList);
            });
        }

        /// <summary>
        /// Starts the store purchase for productId once a server check has issued orderNo. Null
        /// callback arguments keep the delegates already stored, which is how the call from
        /// BillingCheckSuccess reuses those set by purchase. The outcome goes on to BillingCharge,
        /// or on store failure to the fail delegate.
        /// </summary>
        public void purchaseConsumableProduct(string orderNo, string productId, DelegateSuccessConsumeProductReceipt success, DelegateFail fail)
        {
            string gameInfo;
            if (success != null)
            {
                OnResponsePurchaseConsumableProductSuccess = success;
            }
            if (fail != null)
            {
                OnResponsePurchaseConsumableProductFail = fail;
            }

            // Developer payload carried through the store and read back later by splitting on '|'.
            // orderNo "A17", userId "u42", gameKey "gk" and productId "gem100" give
            // "A17|u42|gk|gem100". The values must not contain '|', or the fields read back by
            // index shift.
            gameInfo = string.Format("{0}|{1}|{2}|{3}", orderNo, userId, gameKey, productId);

            DebugLog.Log("purchaseConsumableProduct #####################################" + productId + " " + gameInfo);

            // The second callback argument carries the purchase record on success and the store's
            // message in its error member on failure.
            IAP.purchaseConsumableProduct(productId, gameInfo, (didSucceed, error) =>
            {
                DebugLog.Log("purchasing product #####################################" + productId + " result: " + didSucceed + " result: " + error);
                if (didSucceed)
                {
                    IAPPurchase purchaseInfo = new IAPPurchase();
                    purchaseInfo.orderId = error.orderId;
                    purchaseInfo.productId = error.productId;
                    purchaseInfo.purchaseToken = error.purchaseToken;
                    purchaseInfo.developerPayload = error.developerPayload;

                    // Saved so that BillingChargeSuccess can consume this product and return the
                    // record to the success delegate.
                    this.purchaseInfo = purchaseInfo;

                    GardeVio.Entity.Common data = new GardeVio.Entity.Common();
                    data.UserType = Client.instance.GetLoginUserInfo().UserType;
                    data.UserID = purchaseInfo.developerPayload.Split('|')[1];
                    data.ProductID = purchaseInfo.productId;
                    data.OrderNum = purchaseInfo.developerPayload.Split('|')[0];
                    data.GoodKind = goodKind;
                    data.AcptNo = purchaseInfo.orderId;
                    data.ActEncryt = purchaseInfo.purchaseToken;

                    // The caller hears of success only after the server charge answers status "0"
                    // in BillingChargeSuccess.
                    BillingCharge(data, null, null);

                }
                else
                {
                    DebugLog.Log("purchase error: " + error);

                    // A store failure is reported as Result "-1", with the store's error text in
                    // ExtraValue.
                    SPGResult spg = new SPGResult();
                    spg.Result = "-1";
                    spg.ExtraValue = error.error;

                    OnResponsePurchaseConsumableProductFail(spg);
                }
            });
        }

        /// <summary>
        /// Final step of a purchase: consumes productId in the store only when chargeResult is 0 or
        /// 3. Any other value reports Result "-1" through OnResponseConsumePurchaseAndroidFail
        /// without calling the store.
        /// </summary>
        public void consumePurchaseAndroid(string productId, int chargeResult, DelegateSuccess success, DelegateFail fail)
        {
            DebugLog.Log("consumePurchaseAndroid  " + productId);

            // Re-registered on each call so that the store's consume answer reaches
            // onConsumeCompletionAction.
            IAP._consumeCompletionAction = onConsumeCompletionAction;

            // Null arguments keep previously stored callbacks; BillingChargeSuccess passes nulls.
            if (success != null)
            {
                OnResponseConsumePurchaseAndroidSuccess = success;
            }

            if (fail != null)
            {
                OnResponseConsumePurchaseAndroidFail = fail;
            }

            if (chargeResult == 0 || chargeResult == 3)
            {
                //결제 완료, 이미 결제한 아이템
                DebugLog.Log("consumePurchase  " + productId);
                IAP.consumePurchase(productId);
            }
            else
            {
                SPGResult spg = new SPGResult();
                spg.Result = "-1";
                spg.ExtraValue = "";
                OnResponseConsumePurchaseAndroidFail(spg);
            }
        }

        /// <summary>
        /// Handler for the IAP consume result. It logs the outcome and maps success to Result "0"
        /// and failure to "-1", with the store message in ExtraValue.
        /// </summary>
        void onConsumeCompletionAction(bool didSucceed, string error)
        {
            DebugLog.Log("onConsumeCompletionAction  " + didSucceed + " " + error);
            if (didSucceed)
            {
                SPGResult spg = new SPGResult();
                spg.Result = "0";
                spg.ExtraValue = error;
            }
            else
            {
                SPGResult spg = new SPGResult();
                spg.Result = "-1";
                spg.ExtraValue = error;
            }
        }

        /// <summary>
        /// Entry point for a checked purchase. It stores both callbacks, replacing earlier ones
        /// even with null, then starts BillingCheck. Later steps pass null callbacks, so these stay
        /// in force until the flow ends.
        /// </summary>
        public void purchase(GardeVio.Entity.Common data, DelegateSuccessConsumeProductReceipt success, DelegateFail fail)
        {
            OnResponsePurchaseConsumableProductSuccess = success;
            OnResponsePurchaseConsumableProductFail = fail;
            //AOS 결제 과정 - 1.결제 체크 ( 서버 API ) - 결제 후 완료 됐다면 ( BillingCheck 에서 )-> 결제 SDK 사용 결제(purchaseConsumableProduct) ->결제 응답 받았을 때 ( purchaseConsumableProduct 에서 ) ->결제(Purachase) 가 완료되었다면 -> 결제 API ( 서버 API )(샌드 박스) -> 결제 API ( BillingCharge ) 완료 됐을 시 (BillingChargeSucces 완료) -> consumePurchase로 AOS 기록 완료
            BillingCheck(data, null, null);
        }

        /// <summary>
        /// Asks the server to open an order for data.ProductID. Product and user are kept in fields
        /// because the reply handler and the store payload need them. The reply goes to
        /// BillingCheckSuccess or BillingCheckError, which report through the
        /// OnResponsePurchaseConsumableProduct delegates.
        /// </summary>
        public void BillingCheck(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail)
        {
            SimpleJSON.JSONNode requestJSON = new SimpleJSON.JSONClass();
            requestJSON.Add("UserID", data.UserID);
            requestJSON.Add("UserType", data.UserType.ToString());
            requestJSON.Add("Location", location);
            requestJSON.Add("ZoneID", zoneId.ToString());
            requestJSON.Add("GoodKind", goodKind.ToString());
            requestJSON.Add("ItemNo", data.ProductID);
            requestJSON.Add("Amount", data.Amount);
            // UTC is sent as an empty string in every request body.
            requestJSON.Add("UTC", "");
            // Must be set before the post, because BillingCheckSuccess reads productId when the
            // reply arrives.
            productId = data.ProductID;
            userId = data.UserID;

            string enc = requestJSON.ToString();
            // Only the ciphertext and the game key are sent, as the ClientAppEncData and
            // ClientAppID form fields.
            enc = AES.Encrypt(enc, clientAppSecrete, CipherMode.ECB);

            Dictionary<string, string> sendParams = new Dictionary<string, string>();
            sendParams.Add("ClientAppID", gameKey.ToString());
            sendParams.Add("ClientAppEncData", enc);

            // T3WWW is given the host MonoBehaviour and the handlers for a successful and a failed
            // request.
            T3WWW network = new T3WWW(mb_BillingCheck, BillingCheckSuccess, BillingCheckError);
            network.Post("http://" + apiDomain + "/Billing/Check", sendParams);
        }

        void BillingCheckSuccess(string responseData)
        {
            DebugLog.Log("BillingCheckSuccess  " + responseData);

            try
            {

                string responseResult = responseData;
                // The reply is pipe-separated with the status first, so "0|A17" means success with
                // order number "A17". A bare "0" has no field 1, so indexing throws and the catch
                // reports it through BillingCheckError with Result "0".
                string resultStatus = responseResult.Split('|')[0];
                string orderNo;
                if (resultStatus.Equals("0"))
                {
                    orderNo = responseData.Split('|')[1];
                    // Null callbacks keep the delegates stored by purchase.
                    purchaseConsumableProduct(orderNo, productId, null, null);
                }
                else
                {
                    //결제 실패
                    BillingCheckError(responseData);
                }
            }
            catch (Exception)
            {
                BillingCheckError(responseData);
            }
        }

        /// <summary>
        /// Turns a rejected or failed check into an SPGResult for the purchase fail delegate.
        /// Result is the text before the first '|' and ExtraValue the whole reply, so "7|msg" gives
        /// Result "7". A null reply makes Split throw and is reported as Result "-100".
        /// </summary>
        void BillingCheckError(string responseData)
        {
            DebugLog.Log("BillingCheckError  " + responseData);


            string status;
            SPGResult spg;
            try
            {
                status = responseData.Split('|')[0];
                spg = new SPGResult();
                spg.Result = status;
                spg.ExtraValue = responseData;
                OnResponsePurchaseConsumableProductFail(spg);
            }
            catch (Exception)
            {
                spg = new SPGResult();
                spg.Result = "-100";
                spg.ExtraValue = responseData;
                OnResponsePurchaseConsumableProductFail(spg);
            }
        }

        /// <summary>
        /// Stores the list callbacks and runs BillingGoods. The server's product numbers are then
        /// looked up in the store by productListInApp before OnResponseProductListSuccess receives
        /// the IAPProduct list.
        /// </summary>
        public void productList(GardeVio.Entity.Common data, DelegateProductListSuccess success, DelegateProductListFail fail)
        {
            DebugLog.Log("productList");

            OnResponseProductListSuccess = success;
            OnResponseProductListFail = fail;
            BillingGoods(data);
        }

        /// <summary>
        /// Requests the product numbers offered for this user, zone, location and goods kind.
        /// </summary>
        private void BillingGoods(GardeVio.Entity.Common data)
        {
            DebugLog.Log("BillingGoods");


            SimpleJSON.JSONNode requestJSON = new SimpleJSON.JSONClass();
            requestJSON.Add("UserType", data.UserType.ToString());
            requestJSON.Add("UserID", data.UserID);
            requestJSON.Add("ZoneID", zoneId.ToString());
            requestJSON.Add("Location", location.ToString());
            requestJSON.Add("GoodKind", goodKind.ToString());
            requestJSON.Add("UTC", "");

            string enc = requestJSON.ToString();
            enc = AES.Encrypt(enc, clientAppSecrete, CipherMode.ECB);

            System.Collections.Generic.Dictionary<string, string> sendParams = new System.Collections.Generic.Dictionary<string, string>();
            sendParams.Add("ClientAppID", gameKey.ToString());
            sendParams.Add("ClientAppEncData", enc);

            T3WWW network = new T3WWW(mb_BillingGoods, BillingGoodsSuccess, BillingGoodsError);
            network.Post("http://" + apiDomain + "/Billing/Goods", sendParams);
        }

        /// <summary>
        /// Unlike the other endpoints, this reply is JSON: a status plus a product array whose
        /// GOOD_NO values become store SKUs in array order. For example,
        /// {"status":"0","product":[{"GOOD_NO":"gem100"}]} passes ["gem100"] on. Any exception
        /// while parsing goes to BillingGoodsError.
        /// </summary>
        private void BillingGoodsSuccess(string responseData)
        {
            DebugLog.Log("BillingGoodsSuccess  " + responseData);

            try
            {
                SimpleJSON.JSONNode responseJSON = SimpleJSON.JSONNode.Parse(responseData);

                if (responseJSON["status"].Value.Equals("0"))
                {
                    List<string> productList = new List<string>();
                    for (int i = 0; i < responseJSON["product"].Count; i++)
                    {
                        SimpleJSON.JSONNode array = responseJSON["product"][i];
                        productList.Add(array["GOOD_NO"].Value);
                    }
                    DebugLog.Log("BillingGoodsSuccess  " + productList.Count);
                    productListInApp(productList.ToArray());

                }
                else
                {
                    BillingGoodsError(responseData);
                }
            }
            catch (Exception)
            {
                BillingGoodsError(responseData);
            }
        }

        /// <summary>
        /// Uses the same status split as BillingCheckError. Because the Goods reply is JSON, a body
        /// without '|' yields its whole text as Result.
        /// </summary>
        private void BillingGoodsError(string responseData)
        {
            DebugLog.Log("BillingGoodsError  " + responseData);

            string status;
            SPGResult spg;
            try
            {
                status = responseData.Split('|')[0];
                spg = new SPGResult();
                spg.Result = status;
                spg.ExtraValue = responseData;
                OnResponseProductListFail(spg);
            }
            catch (Exception)
            {
                spg = new SPGResult();
                spg.Result = "-100";
                spg.ExtraValue = responseData;
                OnResponseProductListFail(spg);
            }
        }

        /// <summary>
        /// Queries the balance. Unlike the purchase requests, its body carries OS and omits
        /// Location and GoodKind. Replies go to the balance delegates stored here.
        /// </summary>
        public void BillingBalance(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail)
        {
            OnResponseBillingBalanceSuccess = success;
            OnResponseBillingBalanceFail = fail;

            SimpleJSON.JSONNode requestJSON = new SimpleJSON.JSONClass();
            requestJSON.Add("UserID", data.UserID);
            requestJSON.Add("UserType", data.UserType.ToString());
            requestJSON.Add("OS", os.ToString());
            requestJSON.Add("ZoneID", zoneId.ToString());
            requestJSON.Add("UTC", "");

            string enc = requestJSON.ToString();
            enc = AES.Encrypt(enc, clientAppSecrete, CipherMode.ECB);

            System.Collections.Generic.Dictionary<string, string> sendParams = new System.Collections.Generic.Dictionary<string, string>();
            sendParams.Add("ClientAppID", gameKey.ToString());
            sendParams.Add("ClientAppEncData", enc);

            T3WWW network = new T3WWW(mb_BillingBalance, BillingBalanceSuccess, BillingBalanceError);
            network.Post("http://" + apiDomain + "/Billing/Balance", sendParams);
        }
        /// <summary>
        /// Status "0" passes the whole reply in ExtraValue, leaving callers to read any further '|'
        /// fields; other statuses go to BillingBalanceError.
        /// </summary>
        private void BillingBalanceSuccess(string astrParam)
        {
            DebugLog.Log("BillingBalanceSuccess  " + astrParam);

            string resultStatus = astrParam.Split('|')[0];
            if (resultStatus.Equals("0"))
            {
                SPGResult spg = new SPGResult();
                spg.Result = resultStatus;
                spg.ExtraValue = astrParam;

                OnResponseBillingBalanceSuccess(spg);
            }
            else
            {
                BillingBalanceError(astrParam);
            }
        }

        /// <summary>
        /// Reports the first '|' field as Result to OnResponseBillingBalanceFail, or "-100" when
        /// the reply is null.
        /// </summary>
        private void BillingBalanceError(string responseData)
        {
            DebugLog.Log("BillingBalanceError  " + responseData);

            string status;
            SPGResult spg;
            try
            {
                status = responseData.Split('|')[0];
                spg = new SPGResult();
                spg.Result = status;
                spg.ExtraValue = responseData;
                OnResponseBillingBalanceFail(spg);
            }
            catch (Exception)
            {
                spg = new SPGResult();
                spg.Result = "-100";
                spg.ExtraValue = responseData;
                OnResponseBillingBalanceFail(spg);
            }
        }


        /// <summary>
        /// Asks the server to credit a completed store purchase, using the check's order number,
        /// the store order id and the purchase token. Replies are reported through the
        /// OnResponsePurchaseConsumableProduct delegates, and BillingChargeSuccess uses them to
        /// decide whether to consume.
        /// </summary>
        public void BillingCharge(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail)
        {
            SimpleJSON.JSONNode requestJSON = new SimpleJSON.JSONClass();
            requestJSON.Add("UserType", data.UserType.ToString());
            requestJSON.Add("UserID", data.UserID);
            requestJSON.Add("ZoneID", zoneId.ToString());
            requestJSON.Add("Location", location);
            requestJSON.Add("GoodKind", goodKind.ToString());
            requestJSON.Add("ItemNo", data.ProductID);
            requestJSON.Add("OrderNum", data.OrderNum);
            // A null or empty store order id is sent as an empty string.
            if (string.IsNullOrEmpty(data.AcptNo)) requestJSON.Add("AcptNo", ""); else requestJSON.Add("AcptNo", data.AcptNo);
            requestJSON.Add("ActEncryt", data.ActEncryt);
            // IsReal is fixed at "1" for every charge.
            requestJSON.Add("IsReal", "1");
            requestJSON.Add("UTC", "");
            string enc = requestJSON.ToString();
            enc = AES.Encrypt(enc, clientAppSecrete, CipherMode.ECB);

            System.Collections.Generic.Dictionary<string, string> sendParams = new System.Collections.Generic.Dictionary<string, string>();
            sendParams.Add("ClientAppID", gameKey.ToString());
            sendParams.Add("ClientAppEncData", enc);

            T3WWW network = new T3WWW(mb_BillingCharge, BillingChargeSuccess, BillingChargeError);
            network.Post("http://" + apiDomain + "/Billing/Charge", sendParams);
        }
        /// <summary>
        /// Status "0" consumes the purchase and then passes the result and purchaseInfo to the
        /// success delegate, if one is set. Status "3" also consumes, but reaches the caller
        /// through BillingChargeError with Result "3". Any other status is reported as a failure
        /// without consuming.
        /// </summary>
        private void BillingChargeSuccess(string responseData)
        {
            DebugLog.Log("BillingChargeSuccess  " + responseData);

            string resultStatus = responseData.Split('|')[0];
            if (resultStatus.Equals("0"))
            {
                //결제 완료, 이미 결제한 아이템

                consumePurchaseAndroid(purchaseInfo.productId, 0, null, null);

                // consumePurchaseAndroid was called with chargeResult 0, which always takes its
                // consume branch. It reads the shared purchaseInfo, so it consumes the product
                // last bought or last found owned.
                SPGResult spg = new SPGResult();
                spg.Result = resultStatus;
                spg.ExtraValue = responseData;


                // Guard for charges started by productListInApp, where no purchase call may have
                // stored a delegate.
                if (OnResponsePurchaseConsumableProductSuccess != null)
                {
                    OnResponsePurchaseConsumableProductSuccess(spg, purchaseInfo);
                }

            }
            else if (resultStatus.Equals("3"))
            {
                //결제 완료, 이미 결제한 아이템

                consumePurchaseAndroid(purchaseInfo.productId, 0, null, null);
                BillingChargeError(responseData);
            }
            else
            {
                BillingChargeError(responseData);
            }
        }

        /// <summary>
        /// Same mapping as BillingCheckError, into the purchase fail delegate: the first '|' field
        /// becomes Result, or "-100" for a null reply.
        /// </summary>
        private void BillingChargeError(string responseData)
        {
            DebugLog.Log("BillingChargeError  " + responseData);

            string status;
            SPGResult spg;
            try
            {
                status = responseData.Split('|')[0];
                spg = new SPGResult();
                spg.Result = status;
                spg.ExtraValue = responseData;
                OnResponsePurchaseConsumableProductFail(spg);
            }
            catch (Exception)
            {
                spg = new SPGResult();
                spg.Result = "-100";
                spg.ExtraValue = responseData;
                OnResponsePurchaseConsumableProductFail(spg);
            }
        }

        /// <summary>
        /// Sends an apply request for data.ItemNo and data.ItemName with a fixed ItemCount of "1"
        /// and ApplyType "M1". Replies go to the apply delegates stored here, which are logged
        /// first.
        /// </summary>
        public void BillingApply(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail)
        {


            DebugLog.Log("OnResponseBillingApplySuccess  " + success);
            DebugLog.Log("OnResponseBillingApplyFail  " + fail);

            OnResponseBillingApplySuccess = success;
            OnResponseBillingApplyFail = fail;

            SimpleJSON.JSONNode requestJSON = new SimpleJSON.JSONClass();
            requestJSON.Add("UserType", data.UserType.ToString());
            requestJSON.Add("UserID", data.UserID);
            requestJSON.Add("Location", location);
            requestJSON.Add("ZoneID", zoneId.ToString());
            requestJSON.Add("GoodKind", goodKind.ToString());
            requestJSON.Add("ItemNo", data.ItemNo);
            requestJSON.Add("ItemName", data.ItemName);
            requestJSON.Add("ItemCount", "1");
            requestJSON.Add("Amount", data.Amount);
            requestJSON.Add("ApplyType", "M1");
            requestJSON.Add("UTC", "");

            string enc = requestJSON.ToString();
            enc = AES.Encrypt(enc, clientAppSecrete, CipherMode.ECB);

            System.Collections.Generic.Dictionary<string, string> sendParams = new System.Collections.Generic.Dictionary<string, string>();
            sendParams.Add("ClientAppID", gameKey.ToString());
            sendParams.Add("ClientAppEncData", enc);

            T3WWW network = new T3WWW(mb_BillingApply, BillingApplySuccess, BillingApplyError);
            network.Post("http://" + apiDomain + "/Billing/Apply", sendParams);
        }

        /// <summary>
        /// Status "0" gives the success delegate the whole reply; other statuses fall through to
        /// BillingApplyError.
        /// </summary>
        void BillingApplySuccess(string responseData)
        {
            DebugLog.Log("BillingApplySuccess  " + responseData);

            string resultStatus = responseData.Split('|')[0];
            if (resultStatus.Equals("0"))
            {
                SPGResult spg = new SPGResult();
                spg.Result = resultStatus;
                spg.ExtraValue = responseData;
                OnResponseBillingApplySuccess(spg);
            }
            else
            {
                BillingApplyError(responseData);
            }
        }

        /// <summary>
        /// Maps the reply like the other error handlers, into OnResponseBillingApplyFail, with
        /// "-100" for a null reply.
        /// </summary>
        private void BillingApplyError(string responseData)
        {
            DebugLog.Log("BillingApplyError  " + responseData);

            string status;
            SPGResult spg;
            try
            {
                status = responseData.Split('|')[0];
                spg = new SPGResult();
                spg.Result = status;
                spg.ExtraValue = responseData;
                OnResponseBillingApplyFail(spg);
            }
            catch (Exception)
            {
                spg = new SPGResult();
                spg.Result = "-100";
                spg.ExtraValue = responseData;
                OnResponseBillingApplyFail(spg);
            }
        }

        /// <summary>
        /// Posts a bonus request carrying data.Amount, OrderNum and BonusType. Callbacks are stored
        /// for BillingBonusSuccess and BillingBonusError.
        /// </summary>
        public void BillingBonus(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail)
        {

            OnResponseBillingBonusSuccess = success;
            OnResponseBillingBonusFail = fail;

            SimpleJSON.JSONNode requestJSON = new SimpleJSON.JSONClass();
            requestJSON.Add("UserType", data.UserType.ToString());
            requestJSON.Add("UserID", data.UserID);
            requestJSON.Add("Location", location);
            requestJSON.Add("ZoneID", zoneId.ToString());
            requestJSON.Add("GoodKind", goodKind.ToString());
            requestJSON.Add("Amount", data.Amount);
            requestJSON.Add("OrderNum", data.OrderNum);
            requestJSON.Add("BonusType", data.BonusType);
            requestJSON.Add("UTC", "");

            string enc = requestJSON.ToString();
            enc = AES.Encrypt(enc, clientAppSecrete, CipherMode.ECB);

            System.Collections.Generic.Dictionary<string, string> sendParams = new System.Collections.Generic.Dictionary<string, string>();
            sendParams.Add("ClientAppID", gameKey.ToString());
            sendParams.Add("ClientAppEncData", enc);

            T3WWW network = new T3WWW(mb_BillingBonus, BillingBonusSuccess, BillingBonusError);
            network.Post("http://" + apiDomain + "/Billing/Bonus", sendParams);
        }

        /// <summary>
        /// Status "0" passes the whole reply to OnResponseBillingBonusSuccess; other statuses go to
        /// BillingBonusError.
        /// </summary>
        private void BillingBonusSuccess(string responseData)
        {
            DebugLog.Log("BillingBonusSuccess  " + responseData);

            string resultStatus = responseData.Split('|')[0];
            if (resultStatus.Equals("0"))
            {
                SPGResult spg = new SPGResult();
                spg.Result = resultStatus;
                spg.ExtraValue = responseData;
                OnResponseBillingBonusSuccess(spg);
            }
            else
            {
                BillingBonusError(responseData);
            }
        }

        /// <summary>
        /// First '|' field becomes Result for OnResponseBillingBonusFail, or "-100" when the reply
        /// is null.
        /// </summary>
        private void BillingBonusError(string responseData)
        {
            DebugLog.Log("BillingBonusError  " + responseData);

            string status;
            SPGResult spg;
            try
            {
                status = responseData.Split('|')[0];
                spg = new SPGResult();
                spg.Result = status;
                spg.ExtraValue = responseData;
                OnResponseBillingBonusFail(spg);
            }
            catch (Exception)
            {
                spg = new SPGResult();
                spg.Result = "-100";
                spg.ExtraValue = responseData;
                OnResponseBillingBonusFail(spg);
            }
        }
        /// <summary>
        /// Submits data.CouponNum. The body omits Location, and replies go to the coupon delegates
        /// stored here.
        /// </summary>
        public void BillingCoupon(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail)
        {

            OnResponseBillingCouponSuccess = success;
            OnResponseBillingCouponFail = fail;

            SimpleJSON.JSONNode requestJSON = new SimpleJSON.JSONClass();
            requestJSON.Add("UserType", data.UserType.ToString());
            requestJSON.Add("UserID", data.UserID);
            requestJSON.Add("ZoneID", zoneId.ToString());
            requestJSON.Add("GoodKind", goodKind.ToString());
            requestJSON.Add("CouponNum", data.CouponNum);
            requestJSON.Add("UTC", "");

            string enc = requestJSON.ToString();
            enc = AES.Encrypt(enc, clientAppSecrete, CipherMode.ECB);

            System.Collections.Generic.Dictionary<string, string> sendParams = new System.Collections.Generic.Dictionary<string, string>();
            sendParams.Add("ClientAppID", gameKey.ToString());
            sendParams.Add("ClientAppEncData", enc);

            T3WWW network = new T3WWW(mb_BillingCoupon, BillingCouponSuccess, BillingCouponError);
            network.Post("http://" + apiDomain + "/Billing/Coupon", sendParams);
        }

        /// <summary>
        /// Status "0" passes the whole reply to OnResponseBillingCouponSuccess; other statuses go
        /// to BillingCouponError.
        /// </summary>
        private void BillingCouponSuccess(string responseData)
        {
            DebugLog.Log("BillingBonusSuccess  " + responseData);

            string resultStatus = responseData.Split('|')[0];
            if (resultStatus.Equals("0"))
            {
                SPGResult spg = new SPGResult();
                spg.Result = resultStatus;
                spg.ExtraValue = responseData;
                OnResponseBillingCouponSuccess(spg);
            }
            else
            {
                BillingCouponError(responseData);
            }
        }

        /// <summary>
        /// First '|' field becomes Result for OnResponseBillingCouponFail, or "-100" when the reply
        /// is null.
        /// </summary>
        private void BillingCouponError(string responseData)
        {
            DebugLog.Log("BillingCouponError  " + responseData);

            string status;
            SPGResult spg;
            try
            {
                status = responseData.Split('|')[0];
                spg = new SPGResult();
                spg.Result = status;
                spg.ExtraValue = responseData;
                OnResponseBillingCouponFail(spg);
            }
            catch (Exception)
            {
                spg = new SPGResult();
                spg.Result = "-100";
                spg.ExtraValue = responseData;
                OnResponseBillingCouponFail(spg);
            }
        }


        /// <summary>
        /// Purchase success signature: the server charge result together with the store record kept
        /// in purchaseInfo.
        /// </summary>
        public delegate void DelegateSuccessConsumeProductReceipt(SPGResult message, IAPPurchase purchaseInfo);
        public delegate void DelegateFail(SPGResult message);
        public delegate void DelegateSuccess(SPGResult message);
        public delegate void DelegateNotConsumeProductReceiptListToString(System.Collections.Generic.List<string> message);
        /// <summary>
        /// Receives the store's product details, not the raw product numbers from the server.
        /// </summary>
        public delegate void DelegateProductListSuccess(System.Collections.Generic.List<IAPProduct> productList);
        public delegate void DelegateProductListFail(SPGResult message);

        /// <summary>
        /// Public delegate fields, overwritten by the request methods; each Success/Fail pair
        /// serves the replies of one request kind.
        /// </summary>
        public DelegateProductListSuccess OnResponseProductListSuccess;
        public DelegateNotConsumeProductReceiptListToString OnResponseProductListSuccessToString;
        public DelegateProductListFail OnResponseProductListFail;

        /// <summary>
        /// Shared by BillingCheck, the store purchase and BillingCharge, so one purchase flow
        /// reports here whichever step ends it.
        /// </summary>
        public DelegateSuccessConsumeProductReceipt OnResponsePurchaseConsumableProductSuccess;
        public DelegateFail OnResponsePurchaseConsumableProductFail;

        /// <summary>
        /// Set by consumePurchaseAndroid when it is given non-null arguments; its Fail member
        /// receives Result "-1" for unsupported charge results.
        /// </summary>
        public DelegateSuccess OnResponseConsumePurchaseAndroidSuccess;
        public DelegateFail OnResponseConsumePurchaseAndroidFail;

        public DelegateSuccess OnResponseBillingBalanceSuccess;
        public DelegateFail OnResponseBillingBalanceFail;

        public DelegateSuccess OnResponseBillingApplySuccess;
        public DelegateFail OnResponseBillingApplyFail;

        public DelegateSuccess OnResponseBillingBonusSuccess;
        public DelegateFail OnResponseBillingBonusFail;

        public DelegateSuccess OnResponseBillingCouponSuccess;
        public DelegateFail OnResponseBillingCouponFail;
    }
}
