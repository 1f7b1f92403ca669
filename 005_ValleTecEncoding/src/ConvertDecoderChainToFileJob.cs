using System.Text;
using ValleTec.Core;
using ValleTec.Encoder;

namespace ValleTec.Encoding
{
    public class ConvertDecoderChainToFileJob : ConvertJob
    {
        public DecoderChain Chain { get; set; }
        public string OutputPath { get; set; }
        
        /// <summary>
        /// A single progress item converts the whole chain. Chain and OutputPath must be set before
        /// start, since Chain is read here.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            FileEncoderSettings settings = new FileEncoderSettings();
            // Widescreen is taken from the chain as a whole to choose the output resolution, so the
            // chain settles its output size first.
            Chain.ValidateSettings();
            LoadEncoderSettings(settings, Chain.IsWidescreen);

            settings.OutputPath = OutputPath;
            

            SimpleConvertProgressItem conv = new SimpleConvertProgressItem();
            conv.DecodeChain = Chain;
            conv.EncodeSettings = settings;
            conv.Title = Lang.GetText("TEXT_ENCODING_TITLE_CREATINGVIDEO");

            ProgressItems = new ProgressItem[] { 
                conv
            };
            
        }
    }
}
