/*
 * Acts as the static entry point of the managed layer, where a process-wide flag set by Initialize
 * gates every factory and utility method. Each of those methods throws InvalidOperationException
 * until Initialize has run. The Create methods take a native pointer from NativeModule and wrap it
 * in a new internal class, returned through its public interface type. The trace-log methods copy
 * the path into unmanaged UTF-16 memory for the native call and free it afterward, and the drive
 * helpers convert between drive indexes and letters. Shutdown forces a full garbage collection.
 */
using System;

using System.Runtime.InteropServices;

using cyvevio.burner;


namespace SolteLin.Burner
{
    public class Library
    {
        /// <summary>
        /// The flag is static, so it is shared by every caller in the AppDomain. It is only ever
        /// set to true, because Shutdown does not reset it and the factories keep working after
        /// Shutdown.
        /// </summary>
        static bool bInitialized = false;

        #region 라이브러리 Setup/Teardown

        /// <summary>
        /// Must be called before any other member. It only sets the flag and does no native work,
        /// so calling it again has no further effect.
        /// </summary>
        public static void Initialize()
        {
            bInitialized = true;
        }
        
        /// <summary>
        /// Does not clear bInitialized. The forced collection reclaims only objects that are
        /// already unreachable, so wrappers still referenced by the caller stay alive.
        /// </summary>
        public static void Shutdown()
        {
            // Release()함수나 Dispose()함수 등은 ComPtr로 받을 경우
            // 내부적으로 생성된 RCW Object의 GC에 영향을 받으므로
            // 라이브러리 해제시점을 확실히 알 수 없다.
            // 따라서 Shutdown함수가 외부에서 호출될 때 GC::Collect를
            // 강제로 발생시켜 이들 함수들이 호출되도록 해야 한다.
            System.GC.Collect();
        }

        #endregion

        #region 라이브러리 클래스 생성함수 (CreateXXXX 형태의 static 함수들)
        
        #region Engine/Disc Object 생성

        public static unsafe Engine CreateEngine()
        {
            // Every public member repeats this guard as its first step, so a missing Initialize
            // call fails here before any native code is reached.
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            // The native pointer goes straight into the wrapper without a null test, so whatever
            // NativeModule returns becomes the wrapper's inner object.
            return new EngineClass( NativeModule.getEngine() );
        }

        public static unsafe DataDisc CreateDataDisc()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            // Follows the same guard, native getter and wrapper pattern. DataDiscClass also
            // carries the progress, status, file-status and continue-burn events.
            return new DataDiscClass(NativeModule.getDataDisc());
        }

        public static unsafe AudioCD CreateAudioCD()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new AudioCDClass(NativeModule.getAudioCD());
        }

        #endregion
        
        #region Disc 구성요소

        public static unsafe CDSector CreateCDSector()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new CDSectorClass(NativeModule.getCDSector());
        }

        public static unsafe CDText CreateCDText()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new CDTextClass(NativeModule.getCDText());
        }

        public static unsafe DataFile CreateDataFile()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new DataFileClass(NativeModule.getDataFile(), true);
        }

        public static unsafe CDMode CreateCDMode()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new CDModeClass(NativeModule.getCDMode(), true);
        }

        public static unsafe CDTrack CreateCDTrack()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new CDTrackClass(NativeModule.getCDTrack(), true);
        }

        public static unsafe CDSession CreateCDSession()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new CDSessionClass(NativeModule.getCDSession(), true);
        }

        #endregion

        #region Device 구성요소 

        public static unsafe VideoDVD CreateVideoDVD()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new VideoDVDClass(NativeModule.getVideoDVD());
        }

        public static unsafe BlockDevice CreateBlockDevice()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new BlockDeviceClass(NativeModule.getBlockDevice());
        }

        public static unsafe CprmDevice CreateCprmDevice()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new CprmDeviceClass(NativeModule.getCprmDevice());
        }

        #endregion

        #region UDF Format관련 클래스

        public static unsafe UdfExtent CreateUdfExtent()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            // UdfExtentClass stores this true in its _disposable field. The other two-argument
            // wrappers receive the same flag.
            return new UdfExtentClass(NativeModule.getUdfExtent(), true);
        }

        #endregion

        #region Audio Format 관련 클래스

        public static unsafe AudioFormat CreateAudioFormat()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new AudioFormatClass(NativeModule.getAudioFormat(), true);
        }

        public static unsafe AudioPluginInfo CreateAudioPluginInfo()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new AudioPluginInfoClass(NativeModule.getAudioPluginInfo(), true);
        }

        /// <summary>
        /// 이 함수는 더이상 권장되지 않습니다.  CreateAudioInput() 함수를 사용하세요.
        /// </summary>
        [Obsolete("Replaced by the CreateAudioInput method.", false)]
        public static unsafe AudioFile CreateAudioFile()
        {
            if (bInitialized == false)
            {
                throw new System.InvalidOperationException("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }

            // Returns the same AudioInputClass wrapper as CreateAudioInput, so the result of this
            // obsolete method can also be used as an AudioInput.
            return new AudioInputClass(NativeModule.getAudioInput(), true);
        }

        #region AudioInput과 AudioOutput은 서로 역할이 바뀌었을 뿐 모양이 거의 동일함
       
        public static unsafe AudioInput CreateAudioInput()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new AudioInputClass(NativeModule.getAudioInput(), true);
        }

        public static unsafe AudioOutput CreateAudioOutput()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            return new AudioOutputClass(NativeModule.getAudioOutput(), true);
        }
        
        #endregion

        #endregion

        #region 기타 Feature 구현 클래스

        public static unsafe DiscCopy CreateDiscCopy()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }
            
            // The DiscCopyClass wrapper receives the native copier and exposes its progress,
            // status, track-status and continue-copy events.
            return new DiscCopyClass(NativeModule.getDiscCopy());
        }

        #endregion

        #endregion

        #region GalriRio 디버그로그 제어

        [ return:MarshalAs( UnmanagedType.U1 ) ]
        public static bool EnableTraceLog(string logFile,  [ MarshalAs(UnmanagedType.U1) ] bool useExistingFile)
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }

            unsafe
            {
		        char *		pLogFile;				
		        // StringToHGlobalUni copies logFile into newly allocated unmanaged memory as a
		        // null-terminated UTF-16 string that the native side reads as a wide-character
		        // pointer. A null logFile gives IntPtr.Zero, so a null pointer is passed.
		        System.IntPtr lpLogFilePtr = Marshal.StringToHGlobalUni( logFile );
		        pLogFile = (char *)lpLogFilePtr.ToPointer();

		        int t;
                // Converts true to 1 and false to 0, the integer form the native function takes.
                t = (useExistingFile == false) ? 0 : 1;

		        int ret;
                ret = NativeModule.enableTraceLog( pLogFile, t );

		        // The buffer is freed as soon as the native call returns, so the native side must
		        // not keep the pointer. Rebuilding the IntPtr from pLogFile gives the same address
		        // as lpLogFilePtr.
		        System.IntPtr lpLogFilePtr2 = new System.IntPtr( pLogFile );
				Marshal.FreeHGlobal(lpLogFilePtr2);

                // Any nonzero native result counts as success: 0 gives false, and 1 or any other
                // value gives true.
                return (ret == 0) ? false : true;
            }
            
        }
        
        [ return:MarshalAs( UnmanagedType.U1 ) ]
        public static bool EnableTraceLog(string logFile)
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }

            unsafe
            {
		        char *		pLogFile;				
		        System.IntPtr lpLogFilePtr = Marshal.StringToHGlobalUni( logFile );
		        pLogFile = (char *)lpLogFilePtr.ToPointer();

		        int t;
                // Always 0, so this overload behaves like EnableTraceLog(logFile, false).
                t = 0;

		        int ret;
                ret = NativeModule.enableTraceLog( pLogFile, t );

		        System.IntPtr lpLogFilePtr2 = new System.IntPtr( pLogFile );
				Marshal.FreeHGlobal(lpLogFilePtr2);

                return (ret == 0) ? false : true;
            }

        }
        
        public static void DisableTraceLog()
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }

            // Makes the native call whether or not EnableTraceLog ran earlier.
            NativeModule.disableTraceLog();
        }

        #endregion

        #region CD/DVD Drive 제어 유틸리티 

        [ return:MarshalAs( UnmanagedType.U2 ) ]
        public static char GetCDROMLetterFromIndex( int driveIndex )
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }

            // Narrowing the native integer to char keeps only its low 16 bits. U2 then marshals
            // that char as an unsigned 16-bit value.
            return (char)NativeModule.getCDROMLetterFromIndex(driveIndex);
        }

        public static int GetCDROMIndexFromLetter( [ MarshalAs(UnmanagedType.U2) ] char driveLetter )
        {
            if ( bInitialized == false )
            {
                throw new System.InvalidOperationException ("GalriRio Library was not initialized. You should call SolteLin.Burner.Library.Initialize before using any classes.");
            }

            // Convert.ToSByte(char) throws OverflowException for any character above 127, so only
            // ASCII letters reach the native call. For example, 'D' (68) is passed as the signed
            // byte 68.
            sbyte cByte = System.Convert.ToSByte(driveLetter);
            return NativeModule.getCDROMIndexFromLetter(cByte);
        }
        #endregion

        /// <summary>
        /// Every other member is static. This public constructor lets the obsolete HpCde alias
        /// derive from Library.
        /// </summary>
        public Library() { }
    }

    // Library의 별칭 클래스명
    [Obsolete("Please use the Library class instead.", false)]
    public class HpCde : Library
    {
        /// <summary>
        /// Adds nothing to Library, and its static members are reached through inheritance.
        /// Obsolete with false produces only a compiler warning.
        /// </summary>
        public HpCde() { }
    }
    
}
