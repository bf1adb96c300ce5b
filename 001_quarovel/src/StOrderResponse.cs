using System;
using System.Runtime.InteropServices;

namespace quarovel
{
    /// <summary>
    /// Packed sequential layout with Ansi chars, so each char field occupies one byte on the wire.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [Serializable]
    public struct StOrderResponse
    {
      
        /// <summary>
        /// Fixed 11-byte user ID; the managed array must be exactly 11 long when marshalling out.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] _cyUserID;                                 
        public int _Exchange;					             		
        public UInt32 _Strategy;							      	
        public UInt32 _LsIdx;								    	
        public UInt32 _Token;								      	
        /// <summary>
        /// With Pack = 1 this Int64 sits unaligned after four 4-byte fields; layout depends on
        /// packing, not alignment.
        /// </summary>
        public Int64 _RefId;									
        public Int64 _UniqueClientId; 							
        public Int64 _ExchangeId;							    								       							
        public UInt32 _ErrorCode;								
        public UInt16 _ReasonCode;
        public UInt16 _Status;
        public Int64 _OrderPrice;								
        public UInt32 _OrderQty;								
        public uint _DisclosedQty;							    
        /// <summary>
        /// Single Ansi byte here, not a two-byte UTF-16 char, because of CharSet.Ansi.
        /// </summary>
        public char _OrderType;	
        public UInt32 _OrderTime;                               //Epoch Time				
        public UInt32 _TTQ;							          	
        public uint _RemQty;                                 
        public Int16 _ProCliIndicator;
        /// <summary>
        /// Client account number is also fixed at 11 bytes like the user ID.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public char[] _ClientAccNumber;
        public char _ExecutionType;
        /// <summary>
        /// Leg blocks repeat the same field order; any insertion moves offsets of all later legs.
        /// </summary>
        public uint _Token2L;                               //Token for second order of Second Leg
        public char _OrderType2L;                              //Order Type for Order of Second Leg
        public Int64 _OrderPrice2L;                          //Order Price for Order of Second Leg
        public uint _OrderQty2L;                             //Order Qty for Order of Second Leg 
        public uint _RemOrderQty2L;                        //Remaining Qty for Order for second leg
        public uint  _DisclosedQty2L;                            //Second Leg TBT OUt Data
        public uint _Token3L;                               //Token for first Order of foreign leg
        public char _OrderType3L;                           //Order type for first order of foregin leg.
        public Int64 _OrderPrice3L;							//Order Price for fist order of foregin leg.
        public uint _OrderQty3L;                        //Order quantity for First order of foregin leg.
        public uint _RemOrderQty3L;                     //Remaining Order quantity for First order of foregin leg.
        public uint _DisclosedQty3L;						//Third Leg TBT OUt Data
        public uint _Token4L;								//Token for Fourth Order of third Leg
        public char _OrderType4L;                           //Order Type for order of third leg
        public Int64 _OrderPrice4L;                      //Order price for order of third leg.
        public uint _OrderQty4L;                         //Order qty for order of third leg
        public uint _RemOrderQty4L;                     //Remaining order quantity for order of third leg.
        public uint _DisclosedQty4L;						//Fourth Leg TBT OUt Data
    }
     


}
