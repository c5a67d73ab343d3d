/*
 * Button handlers that drive a card reader through the SDK's shared controller. They load a fixed
 * list of CAPK records, start, key in and cancel MSR transactions, read, set and reset MSR
 * terminal data, and remove and list exception and CRL entries. Each handler reads the device
 * identifier from getIdentValue and passes it to every SDK call and to tbOutputAppendText. Each
 * handler that reaches the device reports either success or a hex error code with its text, and on
 * failure also calls checkLastExtendedErrorCode. Several handlers read their hex input from the
 * same tbCRLList text box, and no state is kept between clicks.
 */
namespace USDKDemo
{
    using IDTechSDK;
    using System;
    using System.Collections.Generic;
    using NStack;
    using Terminal.Gui;

    // ReSharper disable once InconsistentNaming
    internal partial class SDKDemo
    {
        #region " Button Functions "

        /// <summary>
        /// Load Default CAPK Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loadDefaultCAPK(object sender, EventArgs e)
        {
            // The identifier is read once and reused for every CAPK write and every output line,
            // so all of this handler's writes and messages target one device.
            string identValue = getIdentValue();
            // The wait message is written before any device call, because the writes below run one
            // after another and the result line appears only after the last one returns.
            tbOutputAppendText("Please Wait. Loading Default CAPK...\r\n", identValue);
            // Each hex string is converted to a byte array and handed to emv_setCAPK as is. The
            // capk variable is reused for every record, so only the most recent array is
            // referenced at any time.
            byte[] capk = Common.getByteArray("a000009999e10101f8707b9bedf031e58a9f843631b90c90d80ed69500000003700099c5b70aa61b4f4c51b6f90b0e3bfb7a3ee0e7db41bc466888b3ec8e9977c762407ef1d79e0afb2823100a020c3e8020593db50e90dbeac18b78d13f96bb2f57eeddc30f256592417cdf739ca6804a10a29d2806e774bfa751f22cf3b65b38f37f91b4daf8aec9b803f7610e06ac9e6b");

            // The first write's result is assigned to retCode directly. Every later result is
            // combined with it through firstFailure instead of replacing it.
            RETURN_CODE retCode = IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue);
            // Later records all follow the same convert-then-write pattern. A failed write does
            // not stop the sequence, since there is no early return, so every record in the list
            // is still attempted.
            capk = Common.getByteArray("a000009999e20101c1056adce9e6f76ea77c89cb832f5a4817907a1a000000037000bd232e348b118eb3f6446ef4da6c3bac9b2ae510c5ad107d38343255d21c4bdf4952a42e92c633b1ce4bfec39afb6dfe147ecbb91d681dac15fb0e198e9a7e4636bdca107bcda3384fcb28b06afef90f099e7084511f3cc010d4343503e1e5a67264b4367daa9a3949499272e9b5022f");
            // The accumulated code is passed as firstFailure's first argument and the new write's
            // code as the second. Each following line keeps that same order.
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000009999e301011b795cbb0830e2c5231704fa57424d1c4e50f3e4000100017000bc01e12223e1a41e88bffa801093c5f8cec5cd05dbbdbb787ce87249e8808327c2d218991f97a1131e8a25b0122ed11e709c533e8886a1259addfdcbb396604d24e505a2d0b5dd0384fb0002a7a1eb39bc8a11339c7a9433a948337761be73bc497b8e58736da4636538ad282d3cd3db");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000009999e40101ac8da3e12324d719c1d5c9e6e8580157196efeb9000000038000cbf2e40f0836c9a5e390a37be3b809bdf5d740cb1da38cfc05d5f8d6b7745b5e9a3fa6961e55ff20412108525e66b970f902f7ff4305dd832cd0763e3aa8b8173f84777100b1047bd1d744509312a0932ed25fed52a959430768ccd902fd8c8ad9123e6addb3f34b92e7924d729cb6473533ae2b2b55bf0e44964fdea8440117");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000009999e50101ada2349afd118d55af782d37b64651af1ca61ee5000000038000d4fdae94dedbecc6d20d38b01e91826dc6954338379917b2bb8a6b36b5d3b0c5eda60b337448baffebcc3abdba869e8dadec6c870110c42f5aab90a18f4f867f72e3386ffc7e67e7ff94eba079e531b3cf329517e81c5dd9b3dc65db5f9043190be0be897e5fe48adf5d3bfa0585e076e554f26ec69814797f15669f4a255c13");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000009999e601018aa4f4648f0dc62ab6aed92554ad1a831bafc9e4000100018000ebf9faecc3e5c315709694664775d3fbda5a504d89344dd920c55696e891d9ab622598a9d6ab8fbf35e4599cab7eb22f956992f8ab2e6535decb6b576fa0675f97c23dd4c374a66e6af419c9d204d0b9f93c08d789d63805660fbb629df1b488cfa1d7a13e9b729437eeafe718efa859348ba0d76812a99f31cd364f2a4fd42f");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            // Records differ in length, and no length or content check happens here. Whether a
            // record is accepted is decided by emv_setCAPK on the device side, and that decision
            // shows up only in its return code.
            capk = Common.getByteArray("a000000004fa01017f5acbb96b589f74cb959ed1c35bdb965c3f410600010001f800a4203e0c7beb27097b63c103c19fdcda671aea7f813065756f3b9b81810cbd4bc4dec548fbf1f3cdae51f847235cbf2c8badd8aca7c93bea3d44e80ed6a7b70e29622619db420accce07e1dd4e6c354f359fbdc9c5b70813926f77d827e52b19daf09bfae5274438bb8f61d17753c9ec0a8efa3b7e46f02692160d2653cdbcc71b7d48bd37968316eb444f6504b9421b7dd3035a2c117d8b1f76a8975440da9563618102397b881cef8ada7689edface32482a2dffed656e7f951db841da78368c6293bfc1053a86a845bfa6578e4b69f100b42b558fde1aecec6d250741bc783aa8a68a4261e7bb9246b10587a498d68dd955ce8b2b2433");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000004fb0101fc787db138f994a0c554cc6734eb3e48a55066cc0001000190009b170603a489c7546c45da57b8ffd1db2061240f0e8c6d1f9abdc6b265aa8911915c1a4eabd8d0ed4755d1b902ba06fe5a645b786cd241295517d44ef1a7c25d75afe0eb28066e4d69fee7abafdd5eeb230f14e402c9840825fa77ead12b5f1c5494701de1897f65fe6bf106d47545ebf70ce7c158068c61f0773534db742ab83c28038c1494f15905d0ad17cf1bd38d");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000004fc0101db50b5b0d966300760b1e42125277ba833b6523400010001f800b3296c91f4795bd97112606903407b6eff3ab39246e91095e51d17867da4ade59a48be2fe9b52710283d3d32260e2c7d247214c57d46aa6465e47e0a4b3ffaad8a7f6a190755bccfe3f3fb3989a9f6b1c9e1845bcccad6f20b1dac6033600234e81dac4153212b0f760c23099192aa6c4c9083beffd9a79d2a27b08fecc8e5d437d6c68550a839b1294151daba9d9cb2f160f60f749289f500c8c7f334bd20ebac4ab109cf3c182f1b781c7c097a7903530746c449b99e39e4db6493dd2a02e37c62ae8bc9a7470ecccf8dc06a18c33cd24b30d56f25d2755ce82aa4de4d2eaec07750a03db75ebd0d8ebc9f2a1d85a0d252eff40329be05");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000004fd0101fc505e4a83ff29a3b1bd28dabf52599b2ae9cb14000100019000c9485dbeb5e40415d1b397524f47685f306cfdc499d4e2e7d0cbaf222cfa8184bd111daeedc9cc6ec8540c3f7271ea9990119cc5c43180501d9f45252d6835053fae35696ae8cd67a325647449cf5e594da8f627209f7f03ae8d6dfc0db3e79e28e415df29a5b57d6814856cc30a96da5b8890363e507fcb2e283da1ebb5f18e8e24102b7d0192bb8e35a4f7cd05a435");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000004fe01018535f14cbd6b4ae5028618fab5ac1106549fd03c000100019000e76317965175a08bee510f58830e87b262c70d529803245fa8b88e0c753562de7aeb5a9e3e6c1a98e94d8db7c31407dac5d071e06b80b09e146f22db85f1d72d1ea18d22600032c6dd40e3714d5ada7de9d7d01e88391f893156d6f4bf13e9063559da0786de9bde6b1c9b0bb968edde07145abf877b931682ccb1fb800728724d04af241e2827e0fa1f62591914ff25");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000004ff0101439eb23d8a71b99f879c1a1f1765252d840b9a74000100019000f69dbb5e15983eae3ccf31cf4e47098c2fc16f97a0c710f84777efa99622d86502b138728ab12e3481a84d20e014ad2d634d2836f27f294924b895a87f91f81b8169d4dfdad8d7cbd741804cd61b467c7a9acfeceb71188caa73a907547699d45c9c7d2098ac2966266417f665a46bdd012c097dbd33d1d11aff6ec8a9c0ad814a65b48262ca011636079a328c1aaeb7");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000065020101b973e9f377b419c36ac9696ed95ffb25c8020687000100018000bb7f51983fd8707fd6227c23def5d5377a5a737cef3c5252e578efe136df87b50473f9341f1640c8d258034e14c16993fce6c6b8c3ceeb65fc8fbcd8eb77b3b05ac7c4d09e0fa1ba2efe87d3184db6718ae41a7cad89b8dce0fe80ceb523d5d647f9db58a31d2e71ac677e67fa6e75820736c9893761ee4acd11f31dbdc349ef");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a0000000650301017dc435dbde093d1f0ad0bae0fea4dc12056413dc00000003f800c9e6c1f3c6949a8a42a91f8d0224132b2865e6d953a5b5a54cffb0412439d54aeba79e9b399a6c104684df3fb727c7f55984db7a450e6aa917e110a7f2343a0024d2785d9ebe09f601d592362fdb237700b567ba14bbe2a6d3d23cf1270b3dd822b5496549bf884948f55a0d308348c4b723bafb6a7f3975ac397cad3c5d0fc2d178716f5e8e79e75beb1c84fa202f80e68069a984e008706b30c212305456201540787925e86a8b28b129a11af204b387cb6ee43db53d15a46e13901bebd5cecf4854251d9e9875b16e82ad1c5938a972842c8f1a42ebb5ae5336b04ff3da8b8dfbe606fca8b9084ee05bf67950ba89897cd089f924dbcd");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000003500101b769775668cacb5d22a647d1d993141edab7237b000100018000d11197590057b84196c2f4d11a8f3c05408f422a35d702f90106ea5b019bb28ae607aa9cdebcd0d81a38d48c7ebb0062d287369ec0c42124246ac30d80cd602ab7238d51084ded4698162c59d25eac1e66255b4db2352526ef0982c3b8ad3d1cce85b01db5788e75e09f44be7361366def9d1e1317b05e5d0ff5290f88a0db47");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000003510101b9d248075a3f23b522fe45573e04374dc4995d71000000039000db5fa29d1fda8c1634b04dccff148abee63c772035c79851d3512107586e02a917f7c7e885e7c4a7d529710a145334ce67dc412cb1597b77aa2543b98d19cf2cb80c522bdbea0f1b113fa2c86216c8c610a2d58f29cf3355ceb1bd3ef410d1edd1f7ae0f16897979de28c6ef293e0a19282bd1d793f1331523fc71a228800468c01a3653d14c6b4851a5c029478e757f");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000003530101ac213a2e0d2c0ca35ad0201323536d58097e4e5700000003f800bcd83721be52cccc4b6457321f22a7dc769f54eb8025913be804d9eabbfa19b3d7c5d3ca658d768caf57067eec83c7e6e9f81d0586703ed9dddadd20675d63424980b10eb364e81eb37db40ed100344c928886ff4ccc37203ee6106d5b59d1ac102e2cd2d7ac17f4d96c398e5fd993ecb4ffdf79b17547ff9fa2aa8eefd6cbda124cbb17a0f8528146387135e226b005a474b9062ff264d2ff8efa36814aa2950065b1b04c0a1ae9b2f69d4a4aa979d6ce95fee9485ed0a03aee9bd953e81cfd1ef6e814dfd3c2ce37aefa38c1f9877371e91d6a5eb59fdedf75d3325fa3ca66cdfba0e57146cc789818ff06be5fcc50abd362ae4b80996d");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a0000000039601017616e9ac8be014af88ca11a8fb17967b7394030e000000038000b74586d19a207be6627c5b0aafbc44a2ecf5a2942d3a26ce19c4ffaeee920521868922e893e7838225a3947a2614796fb2c0628ce8c11e3825a56d3b1bbaef783a5c6a81f36f8625395126fa983c5216d3166d48acde8a431212ff763a7f79d9edb7fed76b485de45beb829a3d4730848a366d3324c3027032ff8d16a1e44d8d");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000003570101251a5f5de61cf28b5c6e2b5807c0644a01d46ff5000100016000942b7f2ba5ea307312b63df77c5243618acc2002bd7ecb74d821fe7bdc78bf28f49f74190ad9b23b9713b140ffec1fb429d93f56bdc7ade4ac075d75532c1e590b21874c7952f29b8c0f0c1ce3aeedc8da25343123e71dcf86c6998e15f756e3");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000003580101753ed0aa23e4cd5abd69eae7904b684a34a57c2200010001c80099552c4a1ecd68a0260157fc4151b5992837445d3fc57365ca5692c87be358cdcdf2c92fb6837522842a48eb11cdffe2fd91770c7221e4af6207c2de4004c7dee1b6276dc62d52a87d2cd01fbf2dc4065db52824d2a2167a06d19e6a0f781071cdb2dd314cb94441d8dc0e936317b77bf06f5177f6c5aba3a3bc6aa30209c97260b7a1ad3a192c9b8cd1d153570afcc87c3cd681d13e997fe33b3963a0a1c79772acf991033e1b8397ad0341500e48a24770bc4cbe19d2ccf419504fdbf0389bc2f2fdcd4d44e61f");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a00000000354010106960618791a86d387301edd4a3baf2d34fef1b400010001f800c6ddc0b7645f7f16286ab7e4116655f56dd0c944766040dc68664dd973bd3bfd4c525bcbb95272b6b3ad9ba8860303ad08d9e8cc344a4070f4cfb9eeaf29c8a3460850c264cda39bbe3a7e7d08a69c31b5c8dd9f94ddbc9265758c0e7399adcf4362caee458d414c52b498274881b196dacca7273f687f2a65faeb809d4b2ac1d3d1efb4f6490322318bd296d153b307a3283ab4e5be6ebd910359a8565eb9c4360d24baaca3dbfe393f3d6c830d603c6fc1e83409dfcd80d3a33ba243813bbb4ceaf9cbab6b74b00116f72ab278a88a011d70071e06cab140646438d986d48281624b85b3b2ebb9a6ab3bf2178fcc3011e7caf24897ae7d");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000025600101894b8df19bdc691103c3b93979f5ee28c05888a7000100019000a8ee74edef3c0dca5102ff9b5707975ff67b60d64b5e7322d48de9d3bb6153f63512a091b606dd8fd5f6a14588324ef8827844c7ffc0bab2334ae5207770078b69cdc3f2c666cf69e28e16e1816714c4df313bef539cc01da9dd2d6f47de4f247c500b561c099166ad4fc16df12dfb684ac48d35cdd2c47a13a86a5a162306f64e33b092ab74eda71a4091d96e3daa47");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000025610101cccf27c49c15b2a9410ec6089223a3a01ea8433e00010001f80086c7254665e17ce6934df7d082569f208d1cc1ad8e9fb2fe23e3d7467be50b4f874f906adf2280ec9d204f6d10c037a23ce5fd8283c9ed47d1c669abdd7c1cb356c70bcdc44e5c8ae231555f7b786ac9c3155bcd51f28efbc1b33cc87277049219b2c890952736c4713487111678911d9f42e08074cf524e65d721d727f054e6b5e85ec92b3eb59ffee926dd6c314df555c94ad487a99b67cb7c7ba5e46a5b813ddb918b8e3e0423f4302a58686d1263c0baca9e82068c493289e3e6936eca5f9f77e06b0d6fbda718818b835020098c671c5dd7e9b8e8e841d2df32ee94a7f4748484ca44108ab241a5263ba1ff00d51360dddc749d30a1");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000152d00101de1bb8a37cddbceaab043aaef81634120349726d000100019000d05c2a09d09c9031366ec092bcac67d4b1b4f88b10005e1fc45c1b483ae7eb86ff0e884a19c0595a6c34f06386d776a21d620fc9f9c498adca00e66d129bcdd4789837b96dcc7f09da94ccac5ac7cfc07f4600df78e493dc1957deba3f4838a4b8bd4cefe4e4c6119085e5bb21077341c568a21d65d049d666807c39c401cdfee7f7f99b8f9cb34a8841ea62e83e8d63");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000152d10101ffda858cb2af08b79d750cc97fa6efe2ef228dda00010001f800a71af977c1079304d6dff3f665ab6db3fbdfa1b170287ac6d7bc0afcb7a202a4c815e1fc2e34f75a052564ee2148a39cd6b0f39cfaef95f0294a86c3198e349ff82eece633d50e5860a15082b4b342a90928024057dd51a2401d781b67ae7598d5d1ff26a441970a19a3a58011ca19284279a85567d3119264806caf761122a71fc0492ac8d8d42b036c394fc494e03b43600d7e02cb5267755ace64437cfa7b475ad40ddc93b8c9bcad63801fc492fd251640e41fd13f6e231f56f97283447ab44cbe11910db3c75243784aa9bdf57539c31b51c9f35bf8bc2495762881255478264b792bbdca6498777ae9120ed935bb3e8bea3eab13d9");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000333c001018b094d260bdf8bfc8b9a88b0c177a43fe2fae765000100019000c7cdb6f2a3fe80a8834cdddd326e1082aa2288f47c464d57b34718193431711a44119148055044cfe3313708bed0c98e1c589b0f53cf6d7e829fcd906d21a90fd4cb6baf13110c4685107c27e00981db29dc0ac186e6d701577f23865626244e1f9b2cd1ddfcb9e899b41f5084d8ccc178a7c3f4546cf93187106fab055a7ac67df62e778cb88823ba58cf7546c2b09f");
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));
            capk = Common.getByteArray("a000000333c10101b6372db9919f8c6c9c88e83d3c600a4ad8adc7a900010001f80092f083cbe46f8dcc0c04e498ba9952ba9d4c09c80dd277e579f07e45772846fa43dd3ab31cc6b08dd18695715949fb108e53a071d393a7fddbf9c5fb0b0507138797317480fc48d633ed38b401a451443ad7f15facda45a62abe24ff6343add0909ea8389348e54e26f842880d1a69f9214368ba30c18de5c5e0cb9253b5abc55fb6ef0a738d927494a30bbf82e340285363b6faa15673829dbb210e710da58ee9e578e7ce55dc812ab7d6dcce0e3b1ae179d664f3356eb951e3c91a1cbbf6a7ca8d0c7ec9c6af7a4941c5051099b9784e56c9162067b8c3b15c5fa4480a645cd2526a69c80ba8ef361be2aa9417defce35b62b0c9cf097d");
            // This is the last write in the list. After it, retCode holds the value folded from
            // all the writes and is the only thing the check below looks at.
            retCode = firstFailure(retCode, IDTechSDK.IDT_Device.SharedController.emv_setCAPK(capk, identValue));

            // Only the combined code is inspected. The message below therefore shows one code and
            // does not say which record's write produced it.
            if (retCode == RETURN_CODE.SUCCESS)
            {
                // Success is reported once for the whole list, not per record.
                tbOutputAppendText("Load Default CAPK Successful:  \r\n", identValue);
            }
            else
            {
                // The code is cast to ushort and formatted with {0:X}, which gives uppercase hex
                // with no padding. For example, a code with numeric value 0x0102 prints as
                // "0x102". errorCode.getErrorString supplies the text, and color_error is passed
                // so the line is drawn differently from normal output.
                tbOutputAppendText("Default CAPK failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", identValue, color_error);
                // This runs only on the failure path, after the main error line, and with the same
                // device identifier, so any extra detail follows the primary message.
                checkLastExtendedErrorCode(identValue);
            }
        }


        /// <summary>
        /// MSR Start Swipe Transaction Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void startSwipeTransaction(object sender, EventArgs e)
        {
            // The swipe start (next call) converts the current text of tbCRLList to bytes and
            // passes it, together with the value 60, ahead of the identifier. That box is shared
            // with set terminal data and both removal buttons, so whatever was last typed there is
            // sent along with the start.
            string identValue = getIdentValue();
            //Test Start Swipe Transaction in Sync Mode
            RETURN_CODE retCode = IDTechSDK.IDT_Device.SharedController.msr_startSwipeTransaction(60, Common.getByteArray(Controls.tbCRLList.Text.ToString()), identValue);
            // SUCCESS here only means the start call returned that code. This handler neither
            // waits for nor displays any card data.
            if (retCode == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Start Swipe Transaction Successful:  \r\n", identValue);
            }
            else
            {
                // Failure output uses the same hex and text format as the other handlers, so codes
                // can be compared across buttons.
                tbOutputAppendText("Start Swipe Transaction failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }
        /// <summary>
        /// MSR Start Keyed Transaction Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void startKeyedTransaction(object sender, EventArgs e)
        {
            // The keyed start (next call) passes the value 60, then the checked states of
            // keyedZip, keyedCVC, keyedAddress and keyedMod10 in that order, then the identifier.
            // The checkboxes are read at click time, so changing them afterwards has no effect on
            // a start already sent.
            string identValue = getIdentValue();
            //Test Start Keyed Transaction in Sync Mode
            RETURN_CODE retCode = IDTechSDK.IDT_Device.SharedController.msr_startKeyedTransaction(60, Controls.keyedZip.Checked, Controls.keyedCVC.Checked, Controls.keyedAddress.Checked, Controls.keyedMod10.Checked, identValue);
            // As with the swipe start, success only reflects the return code of the start call
            // itself.
            if (retCode == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Start Keyed Transaction Successful:  \r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Start Keyed Transaction failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }
        /// <summary>
        /// MSR Cancel Swipe Transaction Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelSwipeTransaction(object sender, EventArgs e)
        {
            // Cancel takes only the device identifier. It is issued the same way no matter which
            // start button was used before, or whether one was used at all.
            string identValue = getIdentValue();
            //Test Cancel Transaction
            RETURN_CODE retCode = IDTechSDK.IDT_Device.SharedController.msr_cancelTransaction(identValue);
            // The result is reported whether or not a transaction was actually running; the
            // handler does not check that first.
            if (retCode == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Cancel Transaction Successful:  \r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Cancel Transaction failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// Call MSR Reset Terminal Configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void resetMSRTerminalData(object sender, EventArgs e)
        {
            // Reset needs no input besides the identifier and is sent straight away, with no
            // confirmation prompt in this handler.
            string identValue = getIdentValue();
            RETURN_CODE retCode = IDTechSDK.IDT_Device.SharedController.msr_resetTerminalData(identValue);
            if (retCode == RETURN_CODE.SUCCESS)
            {
                // Only the return code is shown. The handler does not read back the data
                // afterwards to show its new state.
                tbOutputAppendText("Reset Terminal Data Successful:  \r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Reset Terminal Data failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }
        /// <summary>
        /// Call MSR Set Terminal Data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setMSRTerminalData(object sender, EventArgs e)
        {
            // The text of tbCRLList is read at click time and converted to bytes inline in the
            // call below. That conversion is not inside a try block, so an exception from
            // getByteArray leaves this handler without any output line.
            string identValue = getIdentValue();
            //Test Set Terminal Data Function
            string inputValue = Controls.tbCRLList.Text.ToString();
            //This data will set Required EMV Tags on the device
            RETURN_CODE retCode = IDTechSDK.IDT_Device.SharedController.msr_setTerminalData(Common.getByteArray(inputValue), identValue);
            // On success nothing is read back. getMSRTerminalData can be used afterwards to see
            // what the device now holds for a given tag.
            if (retCode == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("Set Terminal Data Successful:  \r\n", identValue);
            }
            else
            {
                // The error line and the extended-error check follow the same pattern as every
                // other handler in this file.
                tbOutputAppendText("Set Terminal Data failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }
        /// <summary>
        /// Call MSR Get Terminal Data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void getMSRTerminalData(object sender, EventArgs e)
        {
            // Both arrays stay null until filled: toRetrieve by a successful parse, response by
            // the SDK through its ref parameter.
            string identValue = getIdentValue();
            byte[] response = null;
            byte[] toRetrieve = null;
            // The prompt is prefilled with a default tag string, and the remaining numeric
            // arguments are passed to InputBox exactly as written.
            string sTag = InputBox("Please enter tag value to retrieve", "Tag", "DFEC09", -1, -1, 1, "Get MSR Terminal Data", 1, 1);
            // This check runs before the length check and the parse, so a cancelled prompt never
            // reaches the conversion or the device.
            if (sTag.Equals("BYPASS")) //User Clicked Cancel
            {
                return;
            }
            // An empty entry returns silently. Nothing is written to the output box and no device
            // call is made.
            if (sTag.Length == 0)
            {
                //User entered 0 length name
                return;
            }

            // Parsing is wrapped so that input getByteArray cannot convert is reported as an
            // invalid tag instead of escaping the handler. The bare catch handles every exception
            // type the same way.
            try { toRetrieve = Common.getByteArray(sTag); }
            catch
            {
                // After this message the handler returns, so no device call is made with a tag
                // that failed to parse.
                tbOutputAppendText("Invalid TLV Tag" + "\r\n", identValue);
                return;
            }
            // The parsed tag bytes say what to read, and the device's reply arrives through the
            // ref argument. response is only used on the success path.
            RETURN_CODE retCode = IDTechSDK.IDT_Device.SharedController.msr_getTerminalData(toRetrieve, ref response, identValue);
            if (retCode == RETURN_CODE.SUCCESS)
            {
                // The reply is shown twice: first as a single hex string from
                // getHexStringFromBytes, then broken into individual tag values by tlvToValues.
                // The reply is thus treated as TLV-encoded data.
                tbOutputAppendText("Retrieve Terminal Successful- TLV:   \r\n" + Common.getHexStringFromBytes(response) + "  \r\n" + "\r\n" + "Tag Values" + "\r\n" + tlvToValues(response), identValue);
            }
            else
            {
                // The failure line reuses the common format: "0x", the unpadded uppercase hex
                // code, a colon, then the error text.
                tbOutputAppendText("Retrieve Terminal failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        #endregion

        /// <summary>
        /// This handler converts the tbCRLList text to bytes and sends it for exception removal.
        /// Because the box is shared with CRL removal and the MSR handlers, its content must suit
        /// whichever button is pressed.
        /// </summary>
        private void btnRemoveExc_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            //Test Remove Exceptions
            string inputValue = Controls.tbCRLList.Text.ToString();

            // The conversion runs inline inside the call, with no try block, just as in
            // setMSRTerminalData.
            RETURN_CODE retCode = IDTechSDK.IDT_Device.SharedController.emv_removeException(Common.getByteArray(inputValue), identValue);
            if (retCode == RETURN_CODE.SUCCESS)
            {
                // Success reflects only the return code. btnListExc_Click can be used to see the
                // list that remains.
                tbOutputAppendText("Remove Exception Successful:  \r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Remove Exception failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// This mirrors btnRemoveExc_Click, with the same input box and the same reporting; only
        /// the SDK call differs.
        /// </summary>
        private void btnRemoveCRL_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            //Test Remove CRL
            string inputValue = Controls.tbCRLList.Text.ToString();

            // The bytes from tbCRLList are passed to emv_removeCRL unchanged. Their format is left
            // entirely to the SDK and device.
            RETURN_CODE retCode = IDTechSDK.IDT_Device.SharedController.emv_removeCRL(Common.getByteArray(inputValue), identValue);
            if (retCode == RETURN_CODE.SUCCESS)
            {
                // Success is reported without reading back the list. btnListCRL_Click shows the
                // remaining entries.
                tbOutputAppendText("Remove CRL Successful:  \r\n", identValue);
            }
            else
            {
                tbOutputAppendText("Remove CRL failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }


        /// <summary>
        /// The handler takes no input besides the identifier. It prints a header line, then one
        /// line per fixed-size record in the reply.
        /// </summary>
        private void btnListExc_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            // This starts as null, so a successful call that never assigns it is handled by the
            // null check below.
            byte[] response = null;
            // The list comes back through the ref parameter as one flat byte array, not as
            // separate records.
            RETURN_CODE retCode = IDTechSDK.IDT_Device.SharedController.emv_retrieveExceptionList(ref response, identValue);
            if (retCode == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("List Exceptions Successful  \r\n", identValue);
                // A successful call can still leave the reply null or empty. Both cases print only
                // the header line and no entries.
                if (response != null)
                {
                    if (response.Length != 0)
                    {
                        // The reply is read as back-to-back 12-byte records, and i steps by 12 to
                        // the start of each one. For example, a 24-byte reply gives i = 0 and i =
                        // 12, which prints two lines.
                        for (int i = 0; i < response.Length; i += 12)
                        {
                            // Each record's twelve bytes are copied one by one into a new array,
                            // so that getHexStringFromBytes formats exactly one record per output
                            // line.
                            byte[] idArray = { response[i], response[i + 1], response[i + 2], response[i + 3], response[i + 4], response[i + 5], response[i + 6], response[i + 7], response[i + 8], response[i + 9], response[i + 10], response[i + 11] };
                            tbOutputAppendText(Common.getHexStringFromBytes(idArray) + " \r\n", identValue);
                        }
                    }
                }
            }
            else
            {
                // The failure output matches the other handlers, so list failures look the same as
                // write failures.
                tbOutputAppendText("List Exceptions failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }

        /// <summary>
        /// This has the same structure as btnListExc_Click, but uses the CRL retrieval call and a
        /// different record size.
        /// </summary>
        private void btnListCRL_Click(object sender, EventArgs e)
        {
            string identValue = getIdentValue();
            byte[] response = null;
            // The CRL list also arrives as one flat array through the ref parameter.
            RETURN_CODE retCode = IDTechSDK.IDT_Device.SharedController.emv_retrieveCRLList(ref response, identValue);
            if (retCode == RETURN_CODE.SUCCESS)
            {
                tbOutputAppendText("List CRL Successful  \r\n", identValue);
                // As with exceptions, a null or empty reply after SUCCESS prints only the header.
                if (response != null)
                {
                    if (response.Length != 0)
                    {
                        // CRL records are taken as 9 bytes each. For example, an 18-byte reply
                        // gives i = 0 and i = 9, which prints two lines, and a 27-byte reply
                        // prints three.
                        for (int i = 0; i < response.Length; i += 9)
                        {
                            // The nine bytes at offsets i through i + 8 form one record and are
                            // printed as a single hex line.
                            byte[] idArray = { response[i], response[i + 1], response[i + 2], response[i + 3], response[i + 4], response[i + 5], response[i + 6], response[i + 7], response[i + 8] };
                            tbOutputAppendText(Common.getHexStringFromBytes(idArray) + " \r\n", identValue);
                        }
                    }
                }
            }
            else
            {
                // The hex code and error text are formatted the same way as in every other handler
                // here.
                tbOutputAppendText("List CRL failed Error Code: 0x" + String.Format("{0:X}", (ushort)retCode) + ": " + errorCode.getErrorString(retCode) + "\r\n", identValue, color_error);
                checkLastExtendedErrorCode(identValue);
            }
        }
    }
}
