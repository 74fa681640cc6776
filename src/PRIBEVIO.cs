/*
 * Checks and maintains a per-product license for the running application, kept as an XML file
 * named after the product code next to the executing assembly. CheckLicense loads that file
 * through LicenseFileToProperties, which may call ValidateLicenseWithServer. If the file is
 * absent, CheckLicense shows frmClientID, which calls RegisterLicense. Registration and validation
 * both go through SOLLAVOWebRequest, which loads a page in a WebBrowser control and copies its
 * hidden input values into the private web* fields; those values are then written back to the XML
 * file, mostly passed through EncryptDecrypt. The machine is identified by the motherboard serial
 * number read through WMI and by the computer name.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Data;
using System.Net;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Management;

namespace AllaNor
{
    /// <summary>
    /// Modal dialog that CheckLicense shows when no license file exists. CheckLicense writes the
    /// product code into lblProductCodeValue before calling ShowDialog.
    /// </summary>
    public class frmClientID : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblClientID;
        private System.Windows.Forms.TextBox tbClientID;
        private System.Windows.Forms.Button btnRegister;
        private System.Windows.Forms.Label lblProductCode;
        /// <summary>
        /// CheckLicense finds this label by its Name, "lblProductCodeValue", through the Controls
        /// collection, so renaming the control breaks that lookup.
        /// </summary>
        private System.Windows.Forms.Label lblProductCodeValue;
        private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.IContainer components = null;

        public frmClientID()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Register goes ahead only when the upper-cased text parses as a GUID. Any exception,
        /// whether from the parse or from RegisterLicense, shows the same message. The form is
        /// hidden on both paths, and because the button's DialogResult is OK, ShowDialog returns OK
        /// even after a failure.
        /// </summary>
        private void btnRegister_Click(object sender, EventArgs e)
        {
            string ClientID = tbClientID.Text.ToUpper();
            try
            {
                
                // The Guid constructor throws on text that is not in a GUID format; the parsed
                // value itself is not kept.
                Guid g = new Guid(ClientID);
                // This is a fresh PRIBEVIO instance, so its internalProdVersion is still "" and an
                // empty version is sent. The product code comes from the label, lower-cased.
                PRIBEVIO MyPRIBEVIO = new PRIBEVIO();
                MyPRIBEVIO.RegisterLicense(lblProductCodeValue.Text.ToLower(), ClientID);
                this.Hide();
            }
            catch (Exception)
            {
                MessageBox.Show("The Client ID you entered is not valid.\nPlease check the Client ID provided and enter it exactly as provided.");
                this.Hide();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both buttons carry a DialogResult, so clicking either one ends the modal ShowDialog loop
        /// with that result.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblClientID = new System.Windows.Forms.Label();
            this.tbClientID = new System.Windows.Forms.TextBox();
            this.btnRegister = new System.Windows.Forms.Button();
            this.lblProductCode = new System.Windows.Forms.Label();
            this.lblProductCodeValue = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // lblClientID
            //
            this.lblClientID.AutoSize = true;
            this.lblClientID.Location = new System.Drawing.Point(37, 33);
            this.lblClientID.Name = "lblClientID";
            this.lblClientID.Size = new System.Drawing.Size(50, 13);
            this.lblClientID.TabIndex = 0;
            this.lblClientID.Text = "Client ID:";
            //
            // tbClientID
            //
            this.tbClientID.Location = new System.Drawing.Point(96, 30);
            this.tbClientID.Name = "tbClientID";
            this.tbClientID.Size = new System.Drawing.Size(263, 20);
            this.tbClientID.TabIndex = 1;
            //
            // btnRegister
            //
            this.btnRegister.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnRegister.Location = new System.Drawing.Point(284, 68);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(75, 23);
            this.btnRegister.TabIndex = 2;
            this.btnRegister.Text = "Register";
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            //
            // lblProductCode
            //
            this.lblProductCode.AutoSize = true;
            this.lblProductCode.Location = new System.Drawing.Point(12, 9);
            this.lblProductCode.Name = "lblProductCode";
            this.lblProductCode.Size = new System.Drawing.Size(75, 13);
            this.lblProductCode.TabIndex = 3;
            this.lblProductCode.Text = "Product Code:";
            //
            // lblProductCodeValue
            //
            this.lblProductCodeValue.AutoSize = true;
            this.lblProductCodeValue.Location = new System.Drawing.Point(93, 9);
            this.lblProductCodeValue.Name = "lblProductCodeValue";
            this.lblProductCodeValue.Size = new System.Drawing.Size(61, 13);
            this.lblProductCodeValue.TabIndex = 4;
            this.lblProductCodeValue.Text = "unspecified";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(30, 68);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // frmClientID
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(373, 104);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblProductCodeValue);
            this.Controls.Add(this.lblProductCode);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.tbClientID);
            this.Controls.Add(this.lblClientID);
            this.Name = "frmClientID";
            this.Text = "Register Client";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
namespace AllaNor
{
    /// <summary>
    /// Form with no controls of its own, only a title and a client size.
    /// </summary>
    public class LicesneUtilities : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        public LicesneUtilities()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // LicesneUtilities
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "LicesneUtilities";
            this.Text = "pribevio License Utilities";
            this.ResumeLayout(false);

        }

    }
}
namespace AllaNor
{
    public class PRIBEVIO
    {
        /// <summary>
        /// XOR key for EncryptDecrypt; changing it makes license files written with the old key
        /// decode to different text.
        /// </summary>
        static int key = 1117;
        //Giving public level access to all the variables
        public bool IsLicensed = false;
        /// <summary>
        /// The public fields hold decoded license values after a load or server call and read "Not
        /// set" until then.
        /// </summary>
        public string IsDemo = "true";
        public string ResponseMessage = "Not set";
        public string ClientID = "Not set";
        public string LicenseID = "Not set";
        public string MachineID = "Not set";
        public string MachineName = "Not set";
        public string ProductType = "Not set";
        public string OptionsOne = "Not set";
        public string OptionsTwo = "Not set";
        public string ProdVersion = "Not set";
        public string IssuedDate = "Not set";
        public string ExpirationDate = "Not set";
        public string LastVerified = "Not set";
        public string CurDateTime = "Not set";
        public string vInt = "Not set";
        public string aInt = "Not set";

        /// <summary>
        /// Set by CheckLicense; ValidateLicenseWithServer uses the product code for the file it
        /// rewrites, and both request methods send the version.
        /// </summary>
        private string internalProductTypeCode = "";
        private string internalProdVersion = "";

        /// <summary>
        /// Filled by SOLLAVOWebRequest only when the response is one of the three success messages;
        /// otherwise they keep their earlier values.
        /// </summary>
        private string webResponseMessage = "Not set";
        private string webClientID = "Not set";
        private string webLicenseID = "Not set";
        private string webMachineID = "Not set";
        private string webMachineName = "Not set";
        private string webProductType = "Not set";
        private string webOptionsOne = "Not set";
        private string webOptionsTwo = "Not set";
        private string webProdVersion = "Not set";
        private string webIssuedDate = "Not set";
        private string webExpirationDate = "Not set";
        private string webLastVerified = "Not set";
        private string webCurDateTime = "Not set";

        private bool privForceUpdate = false;
        /// <summary>
        /// License files are read from and written to this directory.
        /// </summary>
        public string showExecutingDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
        /// <summary>
        /// XORs each character with key. XOR with the same value twice gives back the original, so
        /// one call encodes and a second call decodes. The output always has the same length as the
        /// input.
        /// </summary>
        public static string EncryptDecrypt(string textToEncrypt)
        {
            StringBuilder inSb = new StringBuilder(textToEncrypt);
            StringBuilder outSb = new StringBuilder(textToEncrypt.Length);
            char c;
            for (int i = 0; i < textToEncrypt.Length; i++)
            {
                c = inSb[i];
                c = (char)(c ^ key);
                outSb.Append(c);
            }
            return outSb.ToString();
        }

        /// <summary>
        /// Returns IsLicensed after loading the existing file, re-registering on a machine mismatch
        /// and optionally forcing validation. If no file exists, it runs the registration dialog
        /// instead.
        /// </summary>
        public bool CheckLicense(string ProductTypeIn, bool forceUpdate = false, string ProdVersionIn = "Not Supplied")
        {
            privForceUpdate = forceUpdate;


            internalProductTypeCode = ProductTypeIn;
            internalProdVersion = ProdVersionIn;


            // For example, product code "abc" gives "<assembly dir>\abc.xml".
            string FileName = showExecutingDirectory() + @"\" + ProductTypeIn + ".xml";

            FileInfo theSingleFile = new FileInfo(FileName);

            if (theSingleFile.Exists)
            {
                DataTable dtLicenseInfo = new DataTable();
                dtLicenseInfo.ReadXml(FileName);
                LicenseFileToProperties(dtLicenseInfo);
                // The stored name and serial are decoded values from the file. A mismatch
                // re-registers using the product type and client ID read from that same file.
                if ((MachineName != GetComputerName()) || (MachineID != GetMachineSerialNumber()))
                {
                    //We don't match the license info on the machine with the license we asking about.
                    //Try to remove the old licesne info and register a new one.
                    IsLicensed = false;

                    this.RegisterLicense(ProductType, ClientID);

                }
                // LicenseFileToProperties may already have contacted the server, so forceUpdate
                // can cause a second validate request.
                if (privForceUpdate)
                {
                    ValidateLicenseWithServer();
                }
            }
            else
            {
                //The client doesn't have a product license file, get a new one here.
                      frmClientID frmRegClient = new frmClientID();
                      frmRegClient.Controls["lblProductCodeValue"].Text = ProductTypeIn;
                      DialogResult Result = frmRegClient.ShowDialog();
                   // RegisterLicense names the file after the product type returned by the server,
                   // so the file is found here only when that name matches ProductTypeIn.
                   if  ((Result == DialogResult.OK) && File.Exists(FileName))
                   {
                       DataTable dtLicenseInfo = new DataTable();
                       dtLicenseInfo.ReadXml(FileName);
                       LicenseFileToProperties(dtLicenseInfo);
                   }

            }
            // For a new instance whose dialog was cancelled or failed, this stays false.
            return IsLicensed;
          
             

        }
        /// <summary>
        /// Sends a register request and, on one of the three success messages, writes a new license
        /// file from the server's values. Returns true only in that case.
        /// </summary>
        public bool RegisterLicense(string ProductTypeCode, string ClientID)
        {
            bool result = false;
            DataTable dtLicenseInfo = LicenseInfoTable();
            //Record passed in ClientID to file (This ID will be overwritten upon server validation in most cases, but if this is the first
            //sared machine for a client with multiple machines, this ensures that the client has the correct ID to check against the server
            //in any upwards seats)
            dtLicenseInfo.Rows[0]["ClientID"] = ClientID;

            // Upper-casing the reply makes the comparison with the three upper-case success
            // messages case-insensitive.
            string licenseRetStatus = SOLLAVOWebRequest("register", ClientID, GetMachineSerialNumber(), GetComputerName(), internalProdVersion).ToUpper();
            if ((licenseRetStatus == "VALIDATION SUCCESSFUL") || (licenseRetStatus == "REGISTRATION SUCCESSFUL") || (licenseRetStatus == "PRODUCT ALREADY REGISTERED TO THIS MACHINE"))
            {
                //Record returned client ID to file (This ID is validated against any licence codes provided for this product, so this is the better assurance
                //that both this application and the server agree on this client)
                dtLicenseInfo.Rows[0]["ClientID"] = webClientID;
                // ClientID is stored as plain text while the other fields are encoded, which
                // matches how LicenseFileToProperties reads them. The IsLicensed column keeps its
                // encoded "false" default, so on reload IsLicensed is decided by the checks in
                // LicenseFileToProperties.
                dtLicenseInfo.Rows[0]["LicenseID"] = EncryptDecrypt(webLicenseID);
                dtLicenseInfo.Rows[0]["MachineID"] = EncryptDecrypt(webMachineID);
                dtLicenseInfo.Rows[0]["MachineName"] = EncryptDecrypt(webMachineName);
                dtLicenseInfo.Rows[0]["ProductType"] = EncryptDecrypt(webProductType);
                dtLicenseInfo.Rows[0]["OptionsOne"] = EncryptDecrypt(webOptionsOne);
                dtLicenseInfo.Rows[0]["OptionsTwo"] = EncryptDecrypt(webOptionsTwo);
                dtLicenseInfo.Rows[0]["ProdVersion"] = EncryptDecrypt(webProdVersion);
                dtLicenseInfo.Rows[0]["IssuedDate"] = EncryptDecrypt(webIssuedDate);
                dtLicenseInfo.Rows[0]["ExpirationDate"] = EncryptDecrypt(webExpirationDate);
                dtLicenseInfo.Rows[0]["LastVerified"] = EncryptDecrypt(webLastVerified);
                dtLicenseInfo.Rows[0]["CurDateTime"] = EncryptDecrypt(webCurDateTime);
                IsLicensed = true;
                // OptionsTwo is read as key=value pairs separated by ';', with keys matched
                // case-insensitively. For example, "vInt=7;aInt=3;IsDemo=false" stores 7, 3 and
                // false, each encoded.
                if (webOptionsTwo.Length > 0)
                {
                    string[] Options = webOptionsTwo.Split(';');
                    for (int i = 0; i < Options.Length; i++)
                    {
                        string[] option = Options[i].Split('=');
                        if (option[0].ToUpper() == "VINT") dtLicenseInfo.Rows[0]["vInt"] = EncryptDecrypt(option[1]);
                        if (option[0].ToUpper() == "AINT") dtLicenseInfo.Rows[0]["aInt"] = EncryptDecrypt(option[1]);
                        if (option[0].ToUpper() == "ISDEMO") dtLicenseInfo.Rows[0]["IsDemo"] = EncryptDecrypt(option[1]);

                    }

                }
                // The file name comes from the server's product type, not from the code passed in.
                string LicenseFileName = showExecutingDirectory() + @"\" + webProductType + ".xml";

                // WriteSchema stores the column definitions and table name, so ReadXml into an
                // empty DataTable can rebuild the row.
                dtLicenseInfo.WriteXml(LicenseFileName,XmlWriteMode.WriteSchema);
                result = true;


            }
            else
            {
                // On failure no file is written, and the message box blocks until it is dismissed.
                IsLicensed = false;
                MessageBox.Show("Registration Error, please try again or contact your system administrator");
            }
            return result;
        }

        /// <summary>
        /// Builds the one-row table behind every license file. The Rows.Add values follow the
        /// column order: ClientID as plain text, and all other columns as encoded defaults that
        /// callers overwrite where they have values.
        /// </summary>
        private DataTable LicenseInfoTable()
        {
            DataTable LicenseInfo = new DataTable();
            LicenseInfo.TableName = "LicenseInformation";
            LicenseInfo.Columns.Add("ClientID", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("IsLicensed", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("IsDemo", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("LicenseID", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("MachineID", System.Type.GetType("System.String"));            
            LicenseInfo.Columns.Add("MachineName", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("ProductType", System.Type.GetType("System.String"));            
            LicenseInfo.Columns.Add("OptionsOne", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("OptionsTwo", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("ProdVersion", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("IssuedDate", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("ExpirationDate", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("LastVerified", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("CurDateTime", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("vInt", System.Type.GetType("System.String"));
            LicenseInfo.Columns.Add("aInt", System.Type.GetType("System.String"));
            LicenseInfo.Rows.Add(
                "ClientID Not set",
                EncryptDecrypt("false"),
                EncryptDecrypt("false"),
                EncryptDecrypt("default not set"),
                EncryptDecrypt("default not set"),
                EncryptDecrypt("default not set"),
                EncryptDecrypt("default not set"),
                EncryptDecrypt("default not set"),
                EncryptDecrypt("default not set"),
                EncryptDecrypt("default not set"),
                EncryptDecrypt("default not set"),
                EncryptDecrypt("default not set"),
                EncryptDecrypt("default not set"),
                EncryptDecrypt("default not set"),
                EncryptDecrypt("default not set"),
                EncryptDecrypt("default not set"));
            return LicenseInfo;
        }
        /// <summary>
        /// Decodes row 0 into the public fields, then decides whether the server must be asked.
        /// Returns true only when ValidateLicenseWithServer was called.
        /// </summary>
        private bool LicenseFileToProperties(DataTable dtLicenseInfo)
        {
            bool result = false;
            ClientID = dtLicenseInfo.Rows[0]["ClientID"].ToString();
            // The value is decoded before comparing, because the column is stored encoded.
            IsLicensed = (EncryptDecrypt(dtLicenseInfo.Rows[0]["IsLicensed"].ToString()).ToLower() == "true");
            IsDemo = EncryptDecrypt(dtLicenseInfo.Rows[0]["IsDemo"].ToString()).ToLower();
            LicenseID = EncryptDecrypt(dtLicenseInfo.Rows[0]["LicenseID"].ToString());
            MachineID = EncryptDecrypt(dtLicenseInfo.Rows[0]["MachineID"].ToString());
            MachineName = EncryptDecrypt(dtLicenseInfo.Rows[0]["MachineName"].ToString());
            ProductType = EncryptDecrypt(dtLicenseInfo.Rows[0]["ProductType"].ToString());
            OptionsOne = EncryptDecrypt(dtLicenseInfo.Rows[0]["OptionsOne"].ToString());
            OptionsTwo = EncryptDecrypt(dtLicenseInfo.Rows[0]["OptionsTwo"].ToString());
            ProdVersion = EncryptDecrypt(dtLicenseInfo.Rows[0]["ProdVersion"].ToString());
            IssuedDate = EncryptDecrypt(dtLicenseInfo.Rows[0]["IssuedDate"].ToString());
            ExpirationDate = EncryptDecrypt(dtLicenseInfo.Rows[0]["ExpirationDate"].ToString());
            LastVerified = EncryptDecrypt(dtLicenseInfo.Rows[0]["LastVerified"].ToString());
            CurDateTime = EncryptDecrypt(dtLicenseInfo.Rows[0]["CurDateTime"].ToString());
            // Without OptionsTwo, aInt defaults to -1, which makes the check below true, so such a
            // file always triggers server validation.
            if (OptionsTwo.Length > 0)
            {
                string[] Options = OptionsTwo.Split(';');
                for (int i = 0; i < Options.Length; i++)
                {
                    string[] option = Options[i].Split('=');
                    if (option[0].ToUpper() == "VINT") vInt = option[1];
                    if (option[0].ToUpper() == "AINT") aInt = option[1];
                    if (option[0].ToUpper() == "ISDEMO") IsDemo = option[1];

                }

            }
            else
            {
                vInt = "1";
                aInt = "-1";
            }
            // TryParse leaves 0 when the text is not a number.
            int DaysVerifiedBeforeValidate = 0;
            int FailureAttemptsBeforeLicenseFailure = 0;
            int.TryParse(vInt, out DaysVerifiedBeforeValidate);
            int.TryParse(aInt, out FailureAttemptsBeforeLicenseFailure);

            DateTime LastCheckedDate;
            // An unparsable LastVerified leaves DateTime.MinValue, giving a huge day count that
            // forces validation. For example, if LastVerified was 10 days ago, vInt 7 triggers
            // validation (10 > 7), while vInt 30 does not.
            DateTime.TryParse(LastVerified, out LastCheckedDate);
            TimeSpan DaysSinceLastVerification = DateTime.Now - LastCheckedDate;

            DateTime LicenseExpired;
            // An unparsable ExpirationDate also leaves MinValue, which is earlier than now, so
            // validation is triggered.
            DateTime.TryParse(ExpirationDate, out LicenseExpired);

            if (
                (Math.Abs(DaysSinceLastVerification.Days) > DaysVerifiedBeforeValidate)
                || (FailureAttemptsBeforeLicenseFailure < 0)
                || (LicenseExpired < DateTime.Now)
                )
            {
                //if either the last verification exceeds the days allowed, or the failure attemts allowed exceed what's left
                ValidateLicenseWithServer();
                result = true;
            }
            else
            {
                // Inside the allowed window and not expired, the license is accepted without
                // contacting the server.
                IsLicensed = true;
            }
            return result;
        }

        /// <summary>
        /// Sends a validate request for the current ClientID and then rewrites the license file
        /// whether or not the request succeeded. On success the server's values replace the public
        /// fields; on failure the remaining attempt count aInt is lowered by one.
        /// </summary>
        public void ValidateLicenseWithServer()
        {
 

            string licenseRetStatus = SOLLAVOWebRequest("validate", ClientID, GetMachineSerialNumber(), GetComputerName(), internalProdVersion).ToUpper();
            //get information from server regarding license, and update local files
            if ((licenseRetStatus == "VALIDATION SUCCESSFUL") || (licenseRetStatus == "REGISTRATION SUCCESSFUL") || (licenseRetStatus == "PRODUCT ALREADY REGISTERED TO THIS MACHINE"))
            {
                // Set first, then cleared below if the stored dates fail the check.
                IsLicensed = true;
                DateTime CurServerTime;
                DateTime CurLocalTime;
                DateTime ExpireTime;
                DateTime.TryParse(webCurDateTime, out CurServerTime);
                // CurDateTime and ExpirationDate here are still the values loaded from the file,
                // because they are overwritten with the server's values only further down.
                DateTime.TryParse(CurDateTime, out CurLocalTime);
                DateTime.TryParse(ExpirationDate, out ExpireTime);
                //Find the time difference between the local machine and the server
                TimeSpan DaysFromLicenseExpiration = CurServerTime - CurLocalTime;
                if ((Math.Abs(DaysFromLicenseExpiration.Hours) > 36) || (CurLocalTime > ExpireTime))
                {
                    //Something has gone wrong. We didn't verify the license, time must not have been sync'd correctly, be sure to output failed status
                    //and not licensed in the license file
                    IsLicensed = false;
                }

                // These assignments make the file written below carry the server's values.
                ResponseMessage = webResponseMessage;
                ClientID = webClientID;
                LicenseID = webLicenseID;
                MachineID = webMachineID;
                MachineName = webMachineName;
                ProductType = webProductType;
                OptionsOne = webOptionsOne;
                OptionsTwo = webOptionsTwo;
                ProdVersion = webProdVersion;
                IssuedDate = webIssuedDate;
                ExpirationDate = webExpirationDate;
                LastVerified = webLastVerified;
                CurDateTime = webCurDateTime;
                // If the server sends an empty OptionsTwo, the earlier vInt, aInt and IsDemo are
                // kept.
                if (webOptionsTwo.Length > 0)
                {
                    string[] Options = webOptionsTwo.Split(';');
                    for (int i = 0; i < Options.Length; i++)
                    {
                        string[] option = Options[i].Split('=');
                        if (option[0].ToUpper() == "VINT") vInt = option[1];
                        if (option[0].ToUpper() == "AINT") aInt = option[1];
                        if (option[0].ToUpper() == "ISDEMO") IsDemo = option[1];

                    }

                }
            }
            else
            {
                //something bad happened (no message recieved from server, not able to verify)
                int attemptsAllowed;
                // An unparsable aInt reads as 0 and is left unchanged. The count stops at 0, for
                // example "3" becomes "2", and "-1" stays "-1".
                int.TryParse(aInt, out attemptsAllowed);
                if (attemptsAllowed > 0)
                {
                    attemptsAllowed--;
                    aInt = attemptsAllowed.ToString();
                }
                
                
            }
                // The file is named after the product code given to CheckLicense; if CheckLicense
                // was never called on this instance, the code is "" and the name becomes ".xml".
                string LicenseFileName = showExecutingDirectory() + @"\" + internalProductTypeCode + ".xml";

                DataTable dtLicenseInfo = LicenseInfoTable();
                // ClientID is written as plain text, matching how it is read back.
                dtLicenseInfo.Rows[0]["ClientID"] = ClientID;
                dtLicenseInfo.Rows[0]["LicenseID"] = EncryptDecrypt(LicenseID);
                dtLicenseInfo.Rows[0]["MachineID"] = EncryptDecrypt(MachineID);
                dtLicenseInfo.Rows[0]["MachineName"] = EncryptDecrypt(MachineName);
                dtLicenseInfo.Rows[0]["ProductType"] = EncryptDecrypt(ProductType);
                dtLicenseInfo.Rows[0]["OptionsOne"] = EncryptDecrypt(OptionsOne);
                dtLicenseInfo.Rows[0]["OptionsTwo"] = EncryptDecrypt(OptionsTwo);
                dtLicenseInfo.Rows[0]["ProdVersion"] = EncryptDecrypt(ProdVersion);
                dtLicenseInfo.Rows[0]["IssuedDate"] = EncryptDecrypt(IssuedDate);
                dtLicenseInfo.Rows[0]["ExpirationDate"] = EncryptDecrypt(ExpirationDate);
                dtLicenseInfo.Rows[0]["LastVerified"] = EncryptDecrypt(LastVerified);
                dtLicenseInfo.Rows[0]["CurDateTime"] = EncryptDecrypt(CurDateTime);
                // Unlike RegisterLicense, this writes IsDemo, vInt and aInt from the fields, so a
                // lowered attempt count is saved.
                dtLicenseInfo.Rows[0]["IsDemo"] = EncryptDecrypt(IsDemo);
                dtLicenseInfo.Rows[0]["vInt"] = EncryptDecrypt(vInt);
                dtLicenseInfo.Rows[0]["aInt"] = EncryptDecrypt(aInt);


                dtLicenseInfo.WriteXml(LicenseFileName,XmlWriteMode.WriteSchema);




        }

        // SOLLAVO Web service request
        public string SOLLAVOWebRequest(string RegisterValidate, string CID, string MID, string MName, string ProdVersionIn = "Not Specified")
        {
            // Returns the server's ResponseMessage text, or a WebException message, which the
            // callers compare against the three success strings.
            string r, vCID, vProdVersion;
            vCID = CID; vProdVersion = ProdVersionIn;
            r = "No Internet Connection";
            string url = "";
            // The register URL also carries the machine name; the validate URL sends only the
            // client ID, machine ID and version.
            if (RegisterValidate == "register")
            {
                url = "http://www.registration.example/ProductRegistration/Register.asp" + "?CID=" + vCID + "&MID=" + MID + "&MName=" +
                       MName + "&Version=" + vProdVersion + "";
            }
            if (RegisterValidate == "validate")
            {
                url = "http://www.registration.example/ProductRegistration/Validate.asp" + "?CID=" + vCID + "&MID=" + MID + "&Version=" +
                      vProdVersion + "";                
            }

            
            try
            {
            
            //Navigate on control.
            WebBrowser wbx = new WebBrowser();
            // Navigate is asynchronous, so the loop pumps Windows messages until the page reports
            // Complete. Only then is Document filled in.
            wbx.Navigate(new Uri(url));
            
            // Wait while the control is still navigating.            
            do { Application.DoEvents(); } while (wbx.ReadyState != WebBrowserReadyState.Complete);
            HtmlDocument doc = wbx.Document;
                // The server's values come back as hidden INPUT elements, looked up below by name.
                HtmlElementCollection elemColl = doc.GetElementsByTagName("INPUT");
    
                //output variable from the asp pages passed back in the form on a hidden input and parsed out here (true is as a string)
                webResponseMessage = elemColl["ResponseMessage"].GetAttribute("value").ToString();
                // Only the three success messages copy the other values into the web* fields.
                if ((webResponseMessage.ToUpper() == "VALIDATION SUCCESSFUL") || (webResponseMessage.ToUpper() == "REGISTRATION SUCCESSFUL") ||(webResponseMessage.ToUpper() == "PRODUCT ALREADY REGISTERED TO THIS MACHINE"))
                {
                    webClientID = elemColl["CustomerID"].GetAttribute("value").ToString();
                    webLicenseID = elemColl["LicenseID"].GetAttribute("value").ToString();
                    webMachineID = elemColl["MachineID"].GetAttribute("value").ToString();
                    webMachineName = elemColl["MachineName"].GetAttribute("value").ToString();
                    webProductType = elemColl["ProductType"].GetAttribute("value").ToString();
                    webOptionsOne = elemColl["OptionsOne"].GetAttribute("value").ToString();
                    webOptionsTwo = elemColl["OptionsTwo"].GetAttribute("value").ToString();
                    webProdVersion = elemColl["ProdVersion"].GetAttribute("value").ToString();
                    webIssuedDate = elemColl["IssuedDate"].GetAttribute("value").ToString();
                    webExpirationDate = elemColl["ExpirationDate"].GetAttribute("value").ToString();
                    webLastVerified = elemColl["LastVerified"].GetAttribute("value").ToString();
                    webCurDateTime = elemColl["CurDateTime"].GetAttribute("value").ToString();
                }
              r = webResponseMessage;
             return r;
            }
            catch (WebException ex)
            {
               // The exception text becomes the status string, which callers treat as a failure.
               r = ex.Message.ToString();
                return r;
            }
            

        }


        /// <summary>
        /// Queries WMI for the Win32_BaseBoard serial number. If several boards are returned, the
        /// last one wins; if none are returned, the result is "".
        /// </summary>
        public string GetMachineSerialNumber()
        {
            // create an instance of managementobject searcher class and select win32.baseboard            
            string sgMSN = string.Empty;
            ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard");
            ManagementObjectCollection moc = mos.Get();
            foreach (ManagementObject mo in moc)
            {
                foreach (PropertyData pd in mo.Properties)
                {
                    //Get the serial number for the motherboard
                    if (pd.Name.ToString() == "SerialNumber") sgMSN = pd.Value.ToString();
                }
            }

            mos.Dispose();

            return sgMSN;
        }
        /// <summary>
        /// Environment.MachineName is the local computer's NetBIOS name; CheckLicense compares it
        /// with the name stored in the license file.
        /// </summary>
        public string GetComputerName()
        {
            return Environment.MachineName.ToString();
        }
        public void stub()

        {

        }
    }

}
