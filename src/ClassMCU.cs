/*
 * Holds the machinery shared by every chip family. Each chip object hooks the form's download and
 * upload events when built, and on a name match runs Connect followed by Download or the form's
 * upload read. All steps are Func<byte> delegates chained through Run, where 0 means success and
 * the first nonzero code ends the sequence and becomes the result. Families customise the sequence
 * by overriding ConnectCommand, Connect or Download.
 */
using System;

namespace GARLATIX
{
    /// <summary>
    /// 芯片类的基类：芯片类在构造时通过MainForm1订阅下载和上传事件，只处理选中自己型号的请求；
    /// 各系列给出自己的连接和下载步骤，同一系列的芯片共用
    /// </summary>
    public abstract class ClassMCU
    {
        public static readonly string StartAddress = "00000000";

        protected static MainForm Form
        {
            // Read on every access, so MainForm.MainForm1 must be set before any chip object is
            // constructed.
            get { return MainForm.MainForm1; }
        }

        protected ClassMCU(string mcuName)
        {
            Form.DownloadEvent += (sender, e) =>
            {
                // Matching is by exact name string, so every constructed instance with that name
                // runs; Download is called only if Connect returns 0.
                if (e.TargetMCU.MCUName == mcuName)
                    Form.RunSequence(() => Run(() => Connect(false), Download));
            };
            Form.UploadEvent += (sender, e) =>
            {
                if (e.TargetMCU.MCUName == mcuName)
                    Form.RunSequence(() => Run(() => Connect(true), Form.UploadReadProcess));
            };
        }

        /// <summary>
        /// 连接芯片并运行RamCode；下载时检查加密，上传时加密的芯片被拒绝
        /// </summary>
        protected virtual byte Connect(bool upload)
        {
            return Run(ConnectCommand, LoadRamCode, upload ? (Func<byte>)Form.UploadCheckEncrypt : Form.CheckEncrypt);
        }

        protected virtual byte ConnectCommand()
        {
            return Form.ConnectCMD();
        }

        /// <summary>
        /// Default download: erase, the common steps with "Normal", then encryption; families that
        /// add reset or RamCode steps override it.
        /// </summary>
        protected virtual byte Download()
        {
            return Run(Form.EraseProcess, () => CommonSteps("Normal"), Form.EncryptProcess);
        }

        /// <summary>
        /// 下载RamCode到0x20000000并运行，然后提高波特率
        /// </summary>
        protected static byte LoadRamCode()
        {
            // The baud rate is raised only after ExecuteCMD succeeds, so the RamCode download and
            // execute command go at the current rate.
            return Run(() => Form.DowanloadRamCodeCMD(0x20000000), () => Form.DowanLoadRamCodeDate(Form.Crystal),
                Form.ExecuteCMD, () => Form.SetBaudRate(230400));
        }

        /// <summary>
        /// 各系列共用的步骤：空白检查、自动编号、清检验和、编程、自动编号校验、校验
        /// (校验成功后编号前进，所以自动编号校验在前)
        /// </summary>
        protected static byte CommonSteps(string mcuType)
        {
            return Run(Form.BlankCheckProcess, Form.AutoNumWrite, Form.ClearCheckSumProcess,
                () => Form.WriteProcess(mcuType), Form.AutoNumVerify, () => Form.VerifyProcess(mcuType));
        }

        /// <summary>
        /// 依次执行各步骤，遇到第一个返回非0的步骤即停止
        /// </summary>
        protected static byte Run(params Func<byte>[] steps)
        {
            foreach (Func<byte> step in steps)
            {
                byte result = step();
                if (result != 0)
                    return result;
            }
            // Reached only when every step returned 0, including when the list is empty.
            return 0;
        }
    }
}
