using System;
using System.Collections.Generic;

using Microsoft.MediaCenter;
using Microsoft.MediaCenter.AddIn;
using Microsoft.MediaCenter.Hosting;
using Microsoft.MediaCenter.Samples.MediaState;


using Microsoft.Ehome.Epg.Database;
using Microsoft.Win32;
using System.Data;

using FennoVo.WinAPI;

namespace ChannelAddIn
{
    /// <summary>
    /// Hosted Media Center add-in that watches media state events and, when the current track
    /// number changes, looks that number up as a channel in the current EPG database and sends the
    /// matching service ID through BDAMapSync; its pipes are opened in Initialize and closed in
    /// Uninitialize.
    /// </summary>
    public class MainClass : MarshalByRefObject, IAddInModule, IAddInEntryPoint
    {
        MediaState mediastate;

        /// <summary>
        /// Created in Initialize; the null checks in Uninitialize and the event handler cover calls
        /// made before Initialize has run.
        /// </summary>
        BDAMapSync BDAMap;

        public MainClass()
        {
        }

        public void Initialize(System.Collections.IDictionary dictAppInfo, System.Collections.IDictionary dictEntryPoint)
        {
            Win32API.OutputDebugString("ChannelAddIn: Initialize");

            BDAMap = new BDAMapSync();
            BDAMap.OpenPipes();
        }

        public void Uninitialize()
        {
            Win32API.OutputDebugString("ChannelAddIn: Uninitialize");

            if (BDAMap != null) BDAMap.ClosePipes();
        }

        public void Launch(AddInHost host)
        {
            Win32API.OutputDebugString("ChannelAddIn: Launch");

            // The handler is attached before Connect, so no event raised during connection is
            // missed.
            LoadHook();

            // This loop never exits, so Launch never returns; every 100 ms it runs DoEvents to
            // process pending window messages on this thread.
            while (true)
            {
                System.Threading.Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
            }
        }
        
        public void LoadHook()
        {
            mediastate = new MediaState();
            mediastate.OnMSASEvent +=new MediaState.MSASEventHandler(ms_OnMSASEvent);
            mediastate.Connect();
        }

        void ms_OnMSASEvent(object state, MediaStatusEventArgs args)
        {
            // Only the "TrackNumber" tag is acted on, and its integer value is used as the channel
            // number.
            if (args.Tag.ToString().Trim() == "TrackNumber")
            {
                string strChannelNumber = "";
                // If the lookup finds no row, this stays 0 and 0 is sent.
                UInt16 uServiceID = 0;

                GetChannelParameters( args.Value.Int, ref strChannelNumber, ref uServiceID );

                if (BDAMap != null) BDAMap.SendChannelServiceID(uServiceID);
            }
        }

        private string CurrentEPGDatabase()
        {
            RegistryKey key = Registry.LocalMachine;
            key = key.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center\Service\EPG");
            // Returns the currentEpg value, or "" when the value is missing.
            string return_value = (string)key.GetValue("currentEpg", "");
            key.Close();
            return return_value;
        }

        private void GetChannelParameters( int nChannelNumber, ref string strChannel, ref UInt16 uServiceID  )
        {
            DataSet ds = new DataSet();
            SqlLiteConnection conn = new SqlLiteConnection();
            conn.Init(CurrentEPGDatabase(), true);
            conn.Open();

            SqlLiteCommand cmd = (SqlLiteCommand)conn.CreateCommand();
            // Selects the primary service-lineup entry whose lineup display order equals the
            // channel number, skipping services with a nonzero loaderprovidedid; the columns come
            // back as identifier, callsign, id.
            cmd.CommandText = "SELECT sl.identifier, srv.callsign, srv.id  FROM servicelineups sl, lineups lu, services srv WHERE lu.identifier=sl.lineup AND srv.identifier=sl.service AND sl.isprimary=1 AND srv.loaderprovidedid=0 AND lu.displayorder=" + nChannelNumber.ToString();
            cmd.CommandType = CommandType.Text;

            SqlLiteDataAdapter da = new SqlLiteDataAdapter();
            da.SelectCommand = cmd;
            try
            {
                da.Fill(ds);
            }
            finally
            {
                // The connection is closed even when Fill throws.
                conn.Close();
            }

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (i==1)//callsign
                    {
                        strChannel = row[i].ToString().Trim();
                    }
                    if (i==2)//id
                    {
                        // The id is split on ':' and its fourth field is parsed, so "a:b:c:42"
                        // yields 42; fewer than four fields or a value above 65535 throws.
                        string[] sid = row[i].ToString().Trim().Split(new char[] { ':' });
                        uServiceID = Convert.ToUInt16(sid[3]);
                    }
                }
                // Only the first row is read.
                break;//only one row
            }
        }
    }   //  end MainClass
}
