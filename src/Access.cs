using System;
using NXOpen;
using NXOpen.BlockStyler;


namespace BrareTix
{
    /// <summary>
    /// Block UI Styler dialog whose only result is bAccess. Callers construct it, call Show, then
    /// read bAccess, and Dispose it when done.
    /// </summary>
    public class Access
    {
        //------------------------------------------------------------------------------
        // Class constructor
        //------------------------------------------------------------------------------
        public Access()
        {
            try
            {

                // theSession and theUI are static, so every new instance of this class overwrites
                // the values shared by all instances.
                theSession = Session.GetSession();
                theUI = UI.GetUI();

                theDlxFileName = "Access.dlx";

                // All four handlers must be registered on the dialog before Show is called, or NX
                // will not route those events to this object.
                theDialog = theUI.CreateDialog(theDlxFileName);
                // Registration of callback functions
                theDialog.AddOkHandler(new BlockDialog.Ok(this.ok_cb));
                theDialog.AddUpdateHandler(new BlockDialog.Update(this.update_cb));
                theDialog.AddInitializeHandler(new BlockDialog.Initialize(this.initialize_cb));
                theDialog.AddDialogShownHandler(new BlockDialog.DialogShown(this.dialogShown_cb));
                // Reset on every construction so that bAccess can only become true through ok_cb
                // on this instance.
                bAccess = false;
            }
            catch (Exception ex)
            {
                // Construction failures are rethrown rather than shown, so a caller never receives
                // an instance whose theDialog is unset.
                throw ex;
            }
        }
        //------------------------------------------------------------------------------
        // This method specifies how a shared image is unloaded from memory after
        // initialization by Block UI Styler. Unloading an image explicitly, using
        // this method, prevents duplication of your image with the same name if it is
        // loaded multiple times during a NX session.
        //
        //    GetUnloadOption returns one of the following unload options:
        //        "Dialog Cancel"
        //             Unloads the library when the dialog is canceled or closed.
        //        "After Dialog Cancel"
        //             Unloads the library after the dialog closes each time.
        //        "At System Exit"
        //             Delays unloading until NX is closed.
        //        "Immediately"
        //             Unloads the library immediately after it is loaded.
        //------------------------------------------------------------------------------
        public static int GetUnloadOption(string arg)
        {
            //Unloads the image immediately after execution within NX
            return (int)Session.LibraryUnloadOption.Immediately;
        }
        //------------------------------------------------------------------------------
        // Called by NX when the library is unloaded
        //------------------------------------------------------------------------------
        public static void UnloadLibrary(string arg)
        {
        }
        //------------------------------------------------------------------------------
        //Show the dialog
        //------------------------------------------------------------------------------
        public NXOpen.UIStyler.DialogResponse Show()
        {

            try
            {
                // Returns when the dialog closes. Failures are shown in a message box and not
                // propagated, so the caller must read bAccess rather than rely on an exception.
                theDialog.Show();
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
            return 0;
        }
        //------------------------------------------------------------------------------
        //Method Name: Dispose
        //------------------------------------------------------------------------------
        public void Dispose()
        {
            // Clearing theDialog after disposal makes a second Dispose call a no-op.
            if (theDialog != null)
            {
                theDialog.Dispose();
                theDialog = null;
            }
        }

        //------------------------------------------------------------------------------
        //---------------------Block UI Styler Callback Functions--------------------------
        //------------------------------------------------------------------------------

        //------------------------------------------------------------------------------
        //Callback Name: initialize_cb
        //This callback is executed just before the dialog launch. Thus any value set 
        //here will take precedence and dialog will be launched showing that value. 
        //------------------------------------------------------------------------------
        public void initialize_cb()
        {
            try
            {
                // string0 stays null until this lookup runs, and update_cb compares against it.
                // The id must match the block id in Access.dlx, or the cast fails and the error is
                // only reported.
                string0 = (StringBlock)theDialog.TopBlock.FindBlock("string0");

            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
        }

        //------------------------------------------------------------------------------
        //Callback Name: dialogShown_cb
        //This callback is executed just after the dialog launch.
        //------------------------------------------------------------------------------
        public void dialogShown_cb()
        {
           
        }

        //------------------------------------------------------------------------------
        //Callback Name: update
        //This callback is executed after a field is changed in the dialog and can be used to provide
        //a response for a user initiated dialog change. 
        //
        //This callback also provides access to the "block" that called the function
        //so that information about that block can determine what should be updated.
        //------------------------------------------------------------------------------
        public int update_cb(NXOpen.BlockStyler.UIBlock block)
        {
            try
            {
                NXOpen.BlockStyler.UIBlock theUIBlock = block;
             
                // Reference comparison. The block NX passes in is the same object that FindBlock
                // returned in initialize_cb.
                if (theUIBlock == string0)
                {

                }

            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
            return 0;
        }
        //------------------------------------------------------------------------------
        //Callback Name: ok_cb
        //This callback is executed when the OK button is clicked.
        //------------------------------------------------------------------------------
        public int ok_cb()
        {
            int errorCode = 0;
            try
            {
                // This is the only place bAccess turns true. Closing the dialog any other way
                // leaves it false.
                bAccess = true;
            }
            catch (Exception ex)
            {
                // A nonzero return tells NX the OK handling failed.
                errorCode = 1;
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }

            return errorCode;
        }
        //------------------------------------------------------------------------------
        //Function Name: GetBlockProperties
        //------------------------------------------------------------------------------
        public PropertyList GetBlockProperties(string blockID)
        {
            PropertyList theSpecifiedBlockProperties = null;
            try
            {
                // Returns null when the lookup throws, so callers must check the result.
                theSpecifiedBlockProperties = theDialog.GetBlockProperties(blockID);
            }
            catch (Exception ex)
            {
                theUI.NXMessageBox.Show("Block Styler", NXMessageBox.DialogType.Error, ex.ToString());
            }
            return theSpecifiedBlockProperties;
        }

        private static Session theSession = null;
        private static UI theUI = null;
        private string theDlxFileName;
        private NXOpen.BlockStyler.BlockDialog theDialog;
        private NXOpen.BlockStyler.StringBlock string0;
        public bool bAccess;
    }
}
