/*
 * Holds a spatial value's raw bytes, passed on to the CLR base class, together with an integer
 * SRID and a flag that tells geography from geometry. The SRID comes either from the first four
 * bytes of the buffer or from an id the caller supplies, and both values are fixed once
 * construction ends. Callers read them through IsGeography and SRID, and ToString adds the SRID to
 * the base class's text. A separate static method, IsValidGeographySRID, tests an integer against
 * a fixed list of accepted values. None of the constructors call it, so an SRID outside that list
 * is stored without complaint.
 */
namespace ZalriLio.SQLDataCompare.Engine
{
    using System;

    /// <summary>
    /// Adds an SRID and a geography flag to the byte buffer kept by the base class. There are four
    /// constructors, made from two choices: where the SRID comes from (the buffer's leading bytes
    /// or an explicit id) and whether a textual form is also passed to the base.
    /// </summary>
    public class SpatialCLRType : CLR
    {
        /// <summary>
        /// Readonly, so it is set once by whichever constructor runs and never changes after. No
        /// constructor checks it against IsValidGeographySRID.
        /// </summary>
        readonly int m_SRID;
        /// <summary>
        /// True marks a geography value and false a geometry value. Nothing in this class uses it
        /// except the IsGeography getter.
        /// </summary>
        readonly bool m_Geography;

        /// <summary>
        /// Takes the SRID from the buffer itself, so the buffer must start with the four-byte id.
        /// The base constructor runs before this body, so the same array has already been handed to
        /// CLR when the SRID is read.
        /// </summary>
        public SpatialCLRType(bool geography, byte[] bytes)
            : base(bytes)
        {
            // BitConverter reads bytes 0 to 3 in the machine's byte order. For example, a buffer
            // starting 01 00 00 00 gives 1 on a little-endian machine. A null buffer, or one
            // shorter than four bytes, makes this call throw, unless the base constructor has
            // already thrown first.
            m_SRID = BitConverter.ToInt32(bytes, 0);
            m_Geography = geography;
        }

        /// <summary>
        /// Internal overload that takes the SRID from uniqueId instead of reading the buffer.
        /// Because the buffer's first four bytes are never read here, a buffer shorter than four
        /// bytes does not fail at this point.
        /// </summary>
        internal SpatialCLRType(
            bool geography,
            int uniqueId,
            byte[] bytes)
            : base(bytes)
        {
            // The id is stored as given, with no range check and no comparison with the buffer's
            // leading bytes. The two can therefore disagree.
            m_SRID = uniqueId;
            m_Geography = geography;
        }
        /// <summary>
        /// Same as the first constructor, except the textual form goes to the base constructor
        /// along with the bytes. The SRID is still read from bytes 0 to 3, with the same exceptions
        /// on a null or short buffer.
        /// </summary>
        public SpatialCLRType(bool geography, byte[] bytes, string textual)
            : base(bytes, textual)
        {
            m_SRID = BitConverter.ToInt32(bytes, 0);
            m_Geography = geography;
        }

        /// <summary>
        /// Public counterpart of the internal uniqueId overload, which also passes a textual form
        /// to the base. The SRID is taken from the parameter and the buffer is not read here.
        /// </summary>
        public SpatialCLRType(
            bool geography,
            int uniqueId,
            byte[] bytes,
            string textual)
            : base(bytes, textual)
        {
            m_SRID = uniqueId;
            m_Geography = geography;
        }

        /// <summary>
        /// Returns the flag fixed at construction. It is not derived from the bytes or the SRID.
        /// </summary>
        public bool IsGeography
        {
            get { return m_Geography; }
        }

        /// <summary>
        /// Returns the SRID stored at construction, whether it was read from the buffer or supplied
        /// as uniqueId.
        /// </summary>
        public int SRID
        {
            get { return m_SRID; }
        }

        /// <summary>
        /// Builds on the base class's text instead of replacing it, so anything the base prints
        /// still comes first.
        /// </summary>
        public override String ToString()
        {
            // For example, if base.ToString() returned "X" and the SRID is 1, the result is "X
            // SRID=1". The geography flag is not included in the text.
            return base.ToString() + " SRID=" + m_SRID;
        }

        /// <summary>
        /// Returns true only when srid is one of the case labels below. The accepted values lie
        /// between 4120 and 4999, but the list has gaps, so a simple range test could not replace
        /// it. Tracing one gap: 4126 is not listed, so it reaches default and returns false, while
        /// 4127 is listed and returns true.
        /// </summary>
        internal static bool IsValidGeographySRID(int srid)
        {
            // The case labels fall through to a single return true. Removing or adding a case
            // label is the only way to change which values are accepted.
            switch (srid)
            {
                case 4120:
                case 4121:
                case 4122:
                case 4123:
                case 4124:
                case 4127:
                case 4128:
                case 4129:
                case 4130:
                case 4131:
                case 4132:
                case 4133:
                case 4134:
                case 4135:
                case 4136:
                case 4137:
                case 4138:
                case 4139:
                case 4141:
                case 4142:
                case 4143:
                case 4144:
                case 4145:
                case 4146:
                case 4147:
                case 4148:
                case 4149:
                case 4150:
                case 4151:
                case 4152:
                case 4153:
                case 4154:
                case 4155:
                case 4156:
                case 4157:
                case 4158:
                case 4159:
                case 4160:
                case 4161:
                case 4162:
                case 4163:
                case 4164:
                case 4165:
                case 4166:
                case 4167:
                case 4168:
                case 4169:
                case 4170:
                case 4171:
                case 4173:
                case 4174:
                case 4175:
                case 4176:
                case 4178:
                case 4179:
                case 4180:
                case 4181:
                case 4182:
                case 4183:
                case 4184:
                case 4188:
                case 4189:
                case 4190:
                case 4191:
                case 4192:
                case 4193:
                case 4194:
                case 4195:
                case 4196:
                case 4197:
                case 4198:
                case 4199:
                case 4200:
                case 4201:
                case 4202:
                case 4203:
                case 4204:
                case 4205:
                case 4206:
                case 4207:
                case 4208:
                case 4209:
                case 4210:
                case 4211:
                case 4212:
                case 4213:
                case 4214:
                case 4215:
                case 4216:
                case 4218:
                case 4219:
                case 4220:
                case 4221:
                case 4222:
                case 4223:
                case 4224:
                case 4225:
                case 4227:
                case 4229:
                case 4230:
                case 4231:
                case 4232:
                case 4236:
                case 4237:
                case 4238:
                case 4239:
                case 4240:
                case 4241:
                case 4242:
                case 4243:
                case 4244:
                case 4245:
                case 4246:
                case 4247:
                case 4248:
                case 4249:
                case 4250:
                case 4251:
                case 4252:
                case 4253:
                case 4254:
                case 4255:
                case 4256:
                case 4257:
                case 4258:
                case 4259:
                case 4261:
                case 4262:
                case 4263:
                case 4265:
                case 4266:
                case 4267:
                case 4268:
                case 4269:
                case 4270:
                case 4271:
                case 4272:
                case 4273:
                case 4274:
                case 4275:
                case 4276:
                case 4277:
                case 4278:
                case 4279:
                case 4280:
                case 4281:
                case 4282:
                case 4283:
                case 4284:
                case 4285:
                case 4286:
                case 4288:
                case 4289:
                case 4292:
                case 4293:
                case 4295:
                case 4297:
                case 4298:
                case 4299:
                case 4300:
                case 4301:
                case 4302:
                case 4303:
                case 4304:
                case 4306:
                case 4307:
                case 4308:
                case 4309:
                case 4310:
                case 4311:
                case 4312:
                case 4313:
                case 4314:
                case 4315:
                case 4316:
                case 4317:
                case 4318:
                case 4319:
                case 4322:
                case 4324:
                case 4326:
                case 4600:
                case 4601:
                case 4602:
                case 4603:
                case 4604:
                case 4605:
                case 4606:
                case 4607:
                case 4608:
                case 4609:
                case 4610:
                case 4611:
                case 4612:
                case 4613:
                case 4614:
                case 4615:
                case 4616:
                case 4617:
                case 4618:
                case 4619:
                case 4620:
                case 4621:
                case 4622:
                case 4623:
                case 4624:
                case 4625:
                case 4626:
                case 4627:
                case 4628:
                case 4629:
                case 4630:
                case 4632:
                case 4633:
                case 4636:
                case 4637:
                case 4638:
                case 4639:
                case 4640:
                case 4641:
                case 4642:
                case 4643:
                case 4644:
                case 4646:
                case 4657:
                case 4658:
                case 4659:
                case 4660:
                case 4661:
                case 4662:
                case 4663:
                case 4664:
                case 4665:
                case 4666:
                case 4667:
                case 4668:
                case 4669:
                case 4670:
                case 4671:
                case 4672:
                case 4673:
                case 4674:
                case 4675:
                case 4676:
                case 4677:
                case 4678:
                case 4679:
                case 4680:
                case 4682:
                case 4683:
                case 4684:
                case 4686:
                case 4687:
                case 4688:
                case 4689:
                case 4690:
                case 4691:
                case 4692:
                case 4693:
                case 4694:
                case 4695:
                case 4696:
                case 4697:
                case 4698:
                case 4699:
                case 4700:
                case 4701:
                case 4702:
                case 4703:
                case 4704:
                case 4705:
                case 4706:
                case 4707:
                case 4708:
                case 4709:
                case 4710:
                case 4711:
                case 4712:
                case 4713:
                case 4714:
                case 4715:
                case 4716:
                case 4717:
                case 4718:
                case 4719:
                case 4720:
                case 4721:
                case 4722:
                case 4723:
                case 4724:
                case 4725:
                case 4726:
                case 4727:
                case 4728:
                case 4729:
                case 4730:
                case 4732:
                case 4733:
                case 4734:
                case 4735:
                case 4736:
                case 4737:
                case 4738:
                case 4739:
                case 4740:
                case 4741:
                case 4742:
                case 4743:
                case 4744:
                case 4745:
                case 4746:
                case 4747:
                case 4748:
                case 4749:
                case 4750:
                case 4751:
                case 4752:
                case 4753:
                case 4754:
                case 4755:
                case 4756:
                case 4757:
                case 4758:
                case 4801:
                case 4802:
                case 4803:
                case 4804:
                case 4805:
                case 4806:
                case 4807:
                case 4808:
                case 4809:
                case 4810:
                case 4811:
                case 4813:
                case 4814:
                case 4815:
                case 4816:
                case 4817:
                case 4818:
                case 4820:
                case 4821:
                case 4895:
                case 4898:
                case 4900:
                case 4901:
                case 4902:
                case 4903:
                case 4904:
                case 4907:
                case 4909:
                case 4921:
                case 4923:
                case 4925:
                case 4927:
                case 4929:
                case 4931:
                case 4933:
                case 4935:
                case 4937:
                case 4939:
                case 4941:
                case 4943:
                case 4945:
                case 4947:
                case 4949:
                case 4951:
                case 4953:
                case 4955:
                case 4957:
                case 4959:
                case 4961:
                case 4963:
                case 4965:
                case 4967:
                case 4971:
                case 4973:
                case 4975:
                case 4977:
                case 4979:
                case 4981:
                case 4983:
                case 4985:
                case 4987:
                case 4989:
                case 4991:
                case 4993:
                case 4995:
                case 4997:
                // The list ends here, so any value above 4999, such as 5000, goes to default.
                // Negative values and zero are not listed either.
                case 4999: 
                    return true;
                // Every integer not listed above returns false, including 4125, 4140 and 4172,
                // which sit inside the listed span.
                default:
                    return false;
            }
        }
    }
}
