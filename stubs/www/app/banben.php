PddShopIdCaiJiStart===1.0.3|27|http://www.update-host.example/|app/|||1.0.0||||||||0|||||||0|http://www.update-host.example/app/zujian/m_update27.zip===PddShopIdCaiJiEnd
